/*
 * Records one extraction run: when it started, its final state, duration, row count, the
 * extraction, destination and source names, SAP system data and an optional license number. Values
 * that need parsing are written as strings: StartedAt through AsPersistenceUtcString and
 * AsUtcFromUtc, Duration through TimeSpan.ToString and TimeSpan.Parse. The SapStatistics property
 * appears under the JSON name SapSystemData in both directions. Unlike the other usage classes
 * here, unknown members are skipped rather than passed to the base class.
 */
using System;
using System.Linq;

using Wellano.Json;
using Wellano.Persistence;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel;
using Wellano.SyntacticSugar;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Extensions;
using Wellano.Persistence.Core;


namespace Wellano.UsageData
{
    public class RunUsageStatistics
        : JsonSerializableObject
    {

        #region Private Properties

        #endregion

        #region Private Vars

        #endregion

        #region Constructor

        [JsonConstructor]
        public RunUsageStatistics(DateTime startedAt,
        RunState runState,
        TimeSpan duration,
        int rowsCount,
        ValidPath extractionName,
        ValidPath destinationName,
        ValidPath sourceName,
        SapStatistics sapStatistics,
        string licenseNumber)
        {

            // All names are optional here; a null name stays null, and a non-null name is stored
            // in its AsHashed form.
            this.StartedAt = startedAt;
            this.RunState = runState;
            this.Duration = duration;
            this.RowsCount = rowsCount;
            this.ExtractionName = extractionName?.AsHashed();
            this.DestinationName = destinationName?.AsHashed();
            this.SourceName = sourceName?.AsHashed();
            this.SapStatistics = sapStatistics;
            this.LicenseNumber = licenseNumber;
        }

        #endregion

        #region Public Properties

        public DateTime StartedAt { get; private set; }

        [JsonConverter(typeof(JsonStringEnumConverter))]
        public RunState RunState { get; private set; }

        public TimeSpan Duration { get; private set; }
        public int RowsCount { get; private set; }

        public ValidPath ExtractionName { get; private set; }
        public ValidPath DestinationName { get; private set; }
        public ValidPath SourceName { get; private set; }


        public SapStatistics SapStatistics { get; private set; }

        /// <summary>
        /// These attributes act only on System.Text.Json; WriteJsonFields applies its own rule and
        /// leaves out a null, empty or whitespace license number.
        /// </summary>
        [DefaultValue("")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public string LicenseNumber { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Starts from DateTime.MinValue, zero duration and rows, null names and default values for
        /// the rest; reading overwrites whatever members are present.
        /// </summary>
        public RunUsageStatistics()
        : this(DateTime.MinValue, default, TimeSpan.Zero, 0, default, default, default, default, default)
        {

        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case nameof(this.StartedAt):
                    // Expects the UTC text written by AsPersistenceUtcString.
                    this.StartedAt = reader.ReadString().AsUtcFromUtc();
                    break;

                case nameof(this.Duration):
                    // TimeSpan.Parse reads the constant format of TimeSpan.ToString, e.g.
                    // "01:02:03.5000000" for one hour, two minutes and 3.5 seconds; malformed text
                    // throws FormatException.
                    this.Duration = TimeSpan.Parse(reader.ReadString());
                    break;

                case nameof(this.RowsCount):
                    this.RowsCount = reader.ReadInt32();
                    break;

                case nameof(this.RunState):
                    this.RunState = reader.ReadEnum<RunState>();
                    break;
                case nameof(this.ExtractionName):
                    this.ExtractionName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;
                case nameof(this.DestinationName):
                    this.DestinationName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;
                case nameof(this.SourceName):
                    this.SourceName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;
                // The JSON name differs from the property name and must match the one used in
                // WriteJsonFields.
                case "SapSystemData":
                    this.SapStatistics = reader.ReadObject<SapStatistics>();
                    break;
                case nameof(this.LicenseNumber):
                    this.LicenseNumber = reader.ReadString();
                    break;
                default:
                   // Unknown members are skipped without calling the base reader.
                   reader.Skip();
                    break;
            }
        }


        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            writer.Write(nameof(this.StartedAt), this.StartedAt.AsPersistenceUtcString());
            writer.Write(nameof(this.Duration), this.Duration.ToString());
            writer.Write(nameof(this.RowsCount), this.RowsCount);
            writer.Write(nameof(this.RunState), this.RunState);
            writer.Write(nameof(this.ExtractionName), this.ExtractionName?.ToStringPath());
            writer.Write(nameof(this.DestinationName), this.DestinationName?.ToStringPath());
            writer.Write(nameof(this.SourceName), this.SourceName?.ToStringPath());
            writer.Write("SapSystemData", this.SapStatistics);

            // LicenseNumber is written only when it has visible characters, so a default instance
            // produces no LicenseNumber member.
            if (!string.IsNullOrWhiteSpace(this.LicenseNumber))
            {
                writer.Write(nameof(this.LicenseNumber), this.LicenseNumber);
            }
        }

        #endregion
    }
}
