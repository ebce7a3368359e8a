/*
 * Holds the usage record of one extraction: the extraction, source and destination names as paths,
 * the extraction type and a list of SAP object names. It converts to and from JSON through the
 * JsonSerializableObject write and read overrides. Names passed to the constructor are stored in
 * their AsHashed form, while names read from JSON are set from their stored segments without
 * hashing again. Reading relies on the parameterless constructor having created an empty
 * SapObjectNames list, because that property has no setter and read entries are appended to it.
 */
using System;
using System.Collections.Generic;

using Wellano.Json;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Extensions;

using System.Text.Json;
using System.Text.Json.Serialization;


namespace Wellano.UsageData
{
    public class ExtractionUsageStatistics :
        JsonSerializableObject
    {
        #region Private Properties
        #endregion

        #region Private Vars

        #endregion

        #region Constructor

        [JsonConstructor]
        public ExtractionUsageStatistics
            (ValidPath extractionName,
            ValidPath sourceName,
            ValidPath destinationName,
            ExtractionType extractionType,
            List<string> sapObjectNames)
        {
            // Extraction and destination names are required; sourceName may be null, and
            // SourceName then stays null, which the null-conditional write allows for.
            if (extractionName == null)
            {
                throw new ArgumentNullException(nameof(extractionName));
            }
            if (destinationName == null)
            {
                throw new ArgumentNullException(nameof(destinationName));
            }
            this.ExtractionName = extractionName.AsHashed();
            this.SourceName = sourceName?.AsHashed();
            this.DestinationName = destinationName.AsHashed();
            this.ExtractionType = extractionType;
            this.SapObjectNames = sapObjectNames;
        }

        #endregion

        #region Public Properties

        public ValidPath ExtractionName { get; private set; }
        public ValidPath SourceName { get; private set; }
        public ValidPath DestinationName { get; private set; }

        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ExtractionType ExtractionType { get; private set; }

        /// <summary>
        /// Has no setter, so reading fills the list created by the constructor rather than
        /// replacing it.
        /// </summary>
        public List<string> SapObjectNames { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Used before reading JSON: it supplies empty paths and an empty SapObjectNames list that
        /// ReadJsonProperty then fills or overwrites.
        /// </summary>
        public ExtractionUsageStatistics()
            : this(new ValidPath(), new ValidPath(), new ValidPath(), default, new List<string>())
        {

        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("ExtractionName", this.ExtractionName.ToStringPath());
            // SourceName may be null, so null is written in that case.
            writer.Write("SourceName", this.SourceName?.ToStringPath());
            writer.Write("DestinationName", this.DestinationName.ToStringPath());
            writer.Write("ExtractionType", this.ExtractionType);
            writer.Write("SapObjectNames", this.SapObjectNames);

        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "ExtractionName":
                    // Rebuilds the path by splitting at backslashes, e.g. "Dir\Job" gives the
                    // segments "Dir" and "Job"; no hashing is applied here.
                    this.ExtractionName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;
                case "SourceName":
                    this.SourceName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;
                case "DestinationName":
                    this.DestinationName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;
                case "ExtractionType":
                    this.ExtractionType = reader.ReadEnum<ExtractionType>();
                    break;
                case "SapObjectNames":
                    // The callback returns false for a null or empty name or when reading throws,
                    // and true after appending the name.
                    reader.ReadArray(r =>
                    {
                        try
                        {
                            var dbName = reader.ReadString();
                            if (string.IsNullOrEmpty(dbName))
                            {
                                return false;
                            }
                            this.SapObjectNames.Add(dbName);
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    });
                    break;
                default:
                   // Members not handled here go to the base class.
                   base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        #endregion
    }
}
