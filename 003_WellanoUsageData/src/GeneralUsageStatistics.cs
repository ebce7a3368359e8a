/*
 * Groups the connection and extraction usage records into one JSON object with two arrays,
 * Connections and Extractions. Writing emits each array by hand and calls each element's own
 * WriteJson; reading replaces each list with the objects read for that member. The parameterless
 * constructor supplies two empty lists, so an instance built for reading starts with empty
 * collections.
 */
using System.Collections.Generic;
using System.Linq;

using Wellano.Json;
using Wellano.Persistence;

using System.Text.Json;
using System.Text.Json.Serialization;


namespace Wellano.UsageData
{
    public class GeneralUsageStatistics
        : JsonSerializableObject
    {
        #region Private Properties

        #endregion

        #region Public Properties

        public List<ConnectionUsageStatistics> Connections { get; private set;}

        public List<ExtractionUsageStatistics> Extractions { get; private set;}
        #endregion

        #region Private Vars

        #endregion

        #region Constructor

        [JsonConstructor]
        public GeneralUsageStatistics(List<ConnectionUsageStatistics> connections, List<ExtractionUsageStatistics> extractions)
        {
            // The lists are stored as given, not copied, so a caller that keeps a reference sees
            // later changes.
            Connections = connections;
            Extractions = extractions;
        }

        #endregion

        #region Methods

        public GeneralUsageStatistics()
            : this(new List<ConnectionUsageStatistics>(), new List<ExtractionUsageStatistics>())
        {

        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            // WriteNewMemberOrElement comes before each element, and the same call separates the
            // Connections array from the Extractions member that follows.
            writer.WriteName("Connections");

            writer.WriteArrayStart();
            foreach (var extractionStat in this.Connections)
            {
                writer.WriteNewMemberOrElement();
                extractionStat.WriteJson(writer);
            }
            writer.WriteArrayEnd();
            writer.WriteNewMemberOrElement();

            writer.WriteName("Extractions");
            writer.WriteArrayStart();
            foreach (var extraction in this.Extractions)
            {
                writer.WriteNewMemberOrElement();
                extraction.WriteJson(writer);
            }
            writer.WriteArrayEnd();

        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "Connections":
                    // Replaces the whole list; elements held before this member was read are not
                    // kept.
                    this.Connections=reader.ReadObjects<ConnectionUsageStatistics>().ToList();
                    break;
                case "Extractions":
                    this.Extractions = reader.ReadObjects<ExtractionUsageStatistics>().ToList();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }



        #endregion
    }
}
