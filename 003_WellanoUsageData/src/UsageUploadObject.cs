/*
 * Upload form of a usage snapshot: creation time, general statistics and runs, without the version
 * kept in storage. CreatedAt is written in a fixed invariant format with millisecond precision and
 * a literal Z, and parsed back with the same format.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Wellano.Common;
using Wellano.Common.VersionHistory;
using Wellano.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Globalization;

namespace Wellano.UsageData
{
    public class UsageUploadObject : JsonSerializableObject
    {
        /// <summary>
        /// The Z is a literal in the pattern, so formatting prints the stored clock time unchanged
        /// whatever its Kind; digits past milliseconds are dropped.
        /// </summary>
        private const string dateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

        #region Public Properties
        public DateTime CreatedAt { get; private set; }
        public GeneralUsageStatistics General { get; private set; }
        public List<RunUsageStatistics> Runs { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Starts from default(DateTime) and empty collections for reading.
        /// </summary>
        public UsageUploadObject()
        : this(default, new GeneralUsageStatistics(new List<ConnectionUsageStatistics>(), new List<ExtractionUsageStatistics>()), new List<RunUsageStatistics>())
        {
        }

        /// <summary>
        /// Keeps the given collections by reference, so the object made by Into shares General and
        /// Runs with its storage object.
        /// </summary>
        public UsageUploadObject
            (DateTime createdAt,
            GeneralUsageStatistics general,
            List<RunUsageStatistics> runs)
        {
            this.CreatedAt = createdAt;
            this.General = general;
            this.Runs = runs;
        }

        #endregion

        #region Methods

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("CreatedAt", this.CreatedAt.ToString(dateTimeFormat,CultureInfo.InvariantCulture));
            writer.Write("General", this.General);
            // General is written by writer.Write while Runs is written by hand, so
            // WriteNewMemberOrElement comes before its name just as before each element.
            writer.WriteNewMemberOrElement();

            writer.WriteName("Runs");
            writer.WriteArrayStart();
            foreach (var run in this.Runs)
            {
                writer.WriteNewMemberOrElement();
                run.WriteJson(writer);
            }
            writer.WriteArrayEnd();
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "CreatedAt":
                    // ParseExact reads the trailing Z as UTC and returns local time, which
                    // ToUniversalTime turns back into UTC.
                    this.CreatedAt = DateTime.ParseExact(reader.ReadString(), dateTimeFormat, CultureInfo.InvariantCulture).ToUniversalTime();
                    break;

                case "General":
                    this.General = reader.ReadObject<GeneralUsageStatistics>();
                    break;

                case "Runs":
                    // Replaces the list with the runs read for this member.
                    this.Runs = reader.ReadObjects<RunUsageStatistics>().ToList();
                    break;

                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        #endregion
    }
}
