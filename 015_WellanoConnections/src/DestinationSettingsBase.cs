using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Extractors.Scripting;
using Wellano.Connections.Legacy;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Error;
using Wellano.Persistence.Monitoring;

using ResultType = Wellano.Extractors.Common.ResultType;

namespace Wellano.Connections
{
    /// <summary>
    /// Base for result value conversion settings that are used by <see cref="DestinationSettings"/>.
    /// </summary>
    public abstract class DestinationSettingsBase : JsonSerializableObject, INotFound
    {

        /// <summary>
        /// Char used to separate words in column names. Also used to escape spaces and special
        /// characters that would otherwise be part of a column name.
        /// </summary>
        /// <remarks>
        /// There can be severe consequences for existing extractors and data warehouses after a change.
        /// </remarks>
        public static readonly char ColumnNameConverterSeparator = '_';

        /// <inheritdoc cref="ColumnNameConverter"/>
        public Extractors.Common.ColumnNameStyle ColumnNameKind
        {
            // Stored on the converter, so a subclass that overrides ColumnNameConverter also
            // changes where this value is kept.
            get => this.ColumnNameConverter.ColumnNameStyle;
            set => this.ColumnNameConverter.ColumnNameStyle = value;
        }

        /// <summary>
        /// The active instance for legacy column name conversion.
        /// </summary>
        public virtual ColumnNameConverterLegacy ColumnNameConverterLegacy => columnNameConverterLegacy;

        /// <summary>
        /// The run associated with this destination. <br/>
        /// Used to store metrics without <see cref="IDestination"/>s having to hold a direct reference to the
        /// <see cref="Runner"/>, which is undesireable, as therein lies the the danger of memory leaks.
        /// </summary>
        public RunStatistics? Run { get; set; }

        /// <summary>
        /// The logger assigned by <see cref="DataConsumer"/>.
        /// </summary>
        public ILog? Logger { get; set; }

        /// <summary>
        /// Gets the datetime of the current run's start. <br/>
        /// Requires a value to be assigned to <see cref="Run"/> prior to access.
        /// </summary>
        /// <exception cref="InvalidOperationException"><see cref="Run"/> is <see langword="null"/>.</exception>
        public DateTime StartedAt => (this.Run ?? throw new InvalidOperationException("No run information available.")).StartedAt;

        /// <summary>
        /// Generates names for storage objects in e.g. file system or cloud storage destinations.
        /// </summary>
        public NameGenerator? NameGenerator { get; set; }

        /// <summary>
        /// Conversion of SAP DATS and DEC8 values to <see cref="DateTime"/> values. <br/>
        /// SAP does not distinguish between invalid and unset dates, so the
        /// strictness level determines how invalid dates are converted.
        /// </summary>
        public virtual SapDateConverter? SapDateConverter { get; set; }


        /// <summary>
        /// Determines how to convert SAP TIMS values.
        /// </summary>
        public virtual SapTimeConversion SapTimeConversion => SapTimeConversion.None;


        /// <summary>
        /// ABAP TIMESTAMPS and POSTING PERIODS will be converted to <see cref="DateTime"/> or
        /// respectively <see cref="DateTimeOffset"/> types when applicable. <br/>
        /// This option affects columns with <see cref="ResultType.TimestampOffset"/> (TIMESTAMP),
        /// <see cref="ResultType.TimestampOffsetRfc"/> (TIMESTAMP via RFC), or
        /// <see cref="ResultType.DateTimeOffsetRfc"/> (POSTING PERIOD via RFC) result types.
        /// </summary>
        public virtual bool ConvertsTimestampsAndPostingPeriods => false;


        /// <summary>
        /// Describes how to convert raw bytes from the internal ABAP RAW and RAWSTRING data types.
        /// </summary>
        public virtual BinaryConversion BinaryConversion => BinaryConversion.None;


        /// <summary>
        /// Whether control characters should be removed in CHAR values. This removes ASCII
        /// control characters, which would be considered invalid in XML documents.
        /// </summary>
        public virtual bool RemovesControlCharacters => false;

        /// <summary>
        /// Date to replace invalid date values with, if such a value is to be used. <br/>
        /// A <see langword="null"/> value will throw an exception instead for invalid date values.
        /// </summary>
        protected virtual DateTime? InvalidDateReplacement => null;


        /// <summary>
        /// SQL filter placeholder key-value pairs that can be used when
        /// traversing an <see cref="IDirectoryTraverser"/>.
        /// </summary>
        public Dictionary<string, string>? CustomParameters { get; set; }

        /// <summary>
        /// The column mapping in effect for this extraction.
        /// </summary>
        public virtual ColumnMapping? ColumnMapping { get; set; }


        /// <summary>
        /// The extraction definition in effect for this extraction.
        /// </summary>
        public IRfcExtractionDefinition? ExtractionDefinition { get; set; }

        /// <summary>
        /// Shared by all instances through a static field; changing it affects every destination.
        /// </summary>
        private static readonly ColumnNameConverterLegacy columnNameConverterLegacy
            = new(new NameConverter(128, false, null), ColumnNameConverterSeparator);

        /// <summary>
        /// The options for converting column names.
        /// </summary>
        public virtual ColumnNameConverter ColumnNameConverter { get; }
            = new(new NameConverter(128, false, null), ColumnNameConverterSeparator, default);

        /// <summary>
        /// Initializes the <see cref="NameGenerator"/>.
        /// </summary>
        /// <param name="sapObjectName">The SAP object name to use when naming storage objects.</param>
        /// <param name="extractionName">Full extraction name, e.g. <c>C:/XTRACTUNIVERSAL/EXTRACTIONS/Proc/Extraction Name</c>.</param>
        /// <exception cref="ArgumentNullOrEmptyException"><paramref name="sapObjectName"/> is <see langword="null"/> or an empty string.</exception>
        public virtual void InitNameGenerator(string sapObjectName, ValidPath extractionName)
        {
            // Destinations whose NameConverter is null get no NameGenerator, and NameGenerator
            // keeps its previous value.
            if (this.NameConverter != null)
            {
                this.NameGenerator = new NameGenerator(
                    this.NameConverter
                    , sapObjectName
                    , extractionName
                    , this.NameSuffix);
            }
        }

        /// <summary>
        /// Creates a new <see cref="SapDateConverter"/> with the current configuration of this instance.
        /// </summary>
        public virtual void InitSapDateConversion()
        {
            // Copied into locals because the converter takes them by ref and may change them; the
            // abstract properties themselves are left untouched.
            DateTime minValid = this.DateMinValid;
            DateTime maxValid = this.DateMaxValid;
            string dateFormat = this.DateFormat;
            this.SapDateConverter = new SapDateConverter(
                ref minValid,
                ref maxValid,
                ref dateFormat)
            {
                InvalidDateReplacement = this.InvalidDateReplacement,
            };
        }

        /// <summary>
        /// The <see cref="NameConverter"/> to use when generating names for storage objects.
        /// </summary>
        protected abstract NameConverter? NameConverter { get; }

        /// <summary>
        /// The suffix to add to the generated storage object name.
        /// </summary>
        protected abstract string NameSuffix { get; }

        /// <summary>
        /// The minimum valid date value.
        /// </summary>
        protected abstract DateTime DateMinValid { get; }

        /// <summary>
        /// The maximum valid date value.
        /// </summary>
        protected abstract DateTime DateMaxValid { get; }

        /// <summary>
        /// The format to use when converting date values to strings.
        /// </summary>
        protected abstract string DateFormat { get; }

        /// <inheritdoc/>
        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "columnNameKind":
                    // Unknown or unparsable names fall back to the default style instead of
                    // failing the whole read.
                    this.ColumnNameKind = Enum.TryParse(reader.ReadString(), out Extractors.Common.ColumnNameStyle columnNameKind)
                        ? columnNameKind : default;
                    break;
                case "sapDateConverter":
                    // Reads into the existing converter, so InitSapDateConversion or the setter
                    // must have created one first; a false result means the value was not a JSON
                    // object.
                    if (!this.SapDateConverter.ReadJson(reader))
                    {
                        throw new JsonException("expected start of object");
                    }
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        /// <inheritdoc/>
        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("columnNameKind", this.ColumnNameKind);
            writer.Write("sapDateConverter", this.SapDateConverter);
        }

        /// <inheritdoc cref="INotFound.NotFound"/>
        public static new NotFoundException NotFound(Exception inner)
        {
            return NotFoundException.DestinationSettingsNotFound(inner);
        }

    }
}
