using System;
using System.Collections.Generic;
using System.Linq;

using Wellano.Common;
using Wellano.Common.VersionHistory;
using Wellano.Json;
using Wellano.Persistence;
using Wellano.SyntacticSugar;

using System.Text.Json;
using System.Text.Json.Serialization;

using Wellano.Persistence.Stores;

namespace Wellano.UsageData
{
    public class UsageStorageObject : JsonSerializableObject
    {
        #region Private Properties

        #endregion

        #region Public Properties

        public DateTime CreatedAt { get; set; }
        public VersionNumber Version { get; set; }
        public GeneralUsageStatistics General { get; set; }
        public List<RunUsageStatistics> Runs { get; set; }

        #endregion

        #region Constructor

        public UsageStorageObject()
                : this(DateTime.MinValue, new VersionNumber(0, 0, 0, 0), new GeneralUsageStatistics(new List<ConnectionUsageStatistics>(), new List<ExtractionUsageStatistics>()), new List<RunUsageStatistics>())
        { }

        [JsonConstructor]
        public UsageStorageObject(DateTime createdAt, VersionNumber version, GeneralUsageStatistics general, List<RunUsageStatistics> runs)
        {
            this.CreatedAt = createdAt;
            this.Version = version;
            this.General = general;
            this.Runs = runs;
        }

        #endregion

        #region Methods

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("CreatedAt", this.CreatedAt.AsPersistenceUtcString());
            // Written with leading zeros and read back through the VersionNumber string
            // constructor, so both must agree on that format.
            writer.Write("Version", this.Version.ToStringWithLeadingZeros());
            writer.Write("General", this.General);
            // WriteArray takes the member name, the list and a callback that writes one element.
            writer.WriteArray(
                "Runs",
                this.Runs,
                run => run.WriteJson(writer));
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "CreatedAt":
                    // Parsed with AsUtcFromUtc, the counterpart of the AsPersistenceUtcString used
                    // when writing.
                    this.CreatedAt = reader.ReadString().AsUtcFromUtc();
                    break;
                case "General":
                    this.General = reader.ReadObject<GeneralUsageStatistics>();
                    break;
                case "Version":
                    this.Version = new VersionNumber(reader.ReadString());
                    break;

                case "Runs":
                    // Replaces the list rather than appending to it.
                    this.Runs = reader.ReadObjects<RunUsageStatistics>().ToList();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }
    }
    #endregion
}
