using Wellano.Extractors.Conversion;
using Wellano.Extractors.Scripting;
using Wellano.Json;
using Wellano.Persistence.Core;

namespace Wellano.Connections
{
    /// <summary>
    /// Generates names for data objects in destinations.
    /// </summary>
    public partial class NameGenerator : JsonSerializableObject, ICloneable
    {

        private NameConverter NameConverter { get; }
        private string SapObjectName { get; }

        /// <summary>
        /// The full name of the extraction, e.g. <c>C:/XTRACTUNIVERSAL/EXTRACTIONS/Proc/Extraction Name</c>.
        /// </summary>
        public ValidPath FullyQualifiedExtractionName { get; }

        /// <summary>
        /// The script evaluator to use when <see cref="ObjectNamingMode"/> is <see cref="ObjectNamingMode.Custom"/>.
        /// </summary>
        public XtractScriptEvaluator? ScriptEvaluator { get; private set; }

        private string? customName;
        private ObjectNamingMode? objectNamingMode;
        private bool? appendsTimestamp;
        private string? suffix;

        /// <summary>
        /// The name to use when generating anything called objects.
        /// </summary>
        /// <remarks>
        /// Used when <see cref="ObjectNamingMode"/> is <see cref="ObjectNamingMode.Custom"/>.
        /// </remarks>
        public string CustomName
        {
            get => this.customName ?? string.Empty;
            // Empty strings are stored as null so an unset name is never written to JSON.
            set => this.customName = string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// The naming mode to use when generating anything called objects.
        /// </summary>
        public ObjectNamingMode ObjectNamingMode
        {
            get => this.objectNamingMode ?? ObjectNamingMode.ExtractionName;
            // The default mode is stored as null, so it is left out of JSON and read back as
            // ExtractionName.
            set => this.objectNamingMode = value != ObjectNamingMode.ExtractionName ? value : null;
        }

        /// <summary>
        /// Whether to append a timestamp to generated names.
        /// </summary>
        public bool AppendsTimestamp
        {
            get => this.appendsTimestamp ?? false;
            set => this.appendsTimestamp = value;
        }

        /// <summary>
        /// Gets or sets the suffix to append to the generated name.
        /// </summary>
        public string Suffix
        {
            get => this.suffix ?? string.Empty;
            set => this.suffix = string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// Copies configuration and the script evaluator reference; both copies share the same
        /// evaluator.
        /// </summary>
        private NameGenerator(in NameGenerator template)
        {
            this.NameConverter            = template.NameConverter;
            this.FullyQualifiedExtractionName                = template.FullyQualifiedExtractionName;
            this.SapObjectName            = template.SapObjectName;

            this.customName               = template.customName;
            this.objectNamingMode         = template.objectNamingMode;
            this.appendsTimestamp         = template.appendsTimestamp;
            this.suffix                   = template.suffix;

            this.ScriptEvaluator          = template.ScriptEvaluator;
        }

        /// <inheritdoc cref="NameGenerator"/>
        /// <exception cref="Common.ArgumentNullOrEmptyException">
        /// <paramref name="sapObjectName"/> is <see langword="null"/> or an empty string.
        /// </exception>
        public NameGenerator(NameConverter nameConverter, string sapObjectName, ValidPath fullyQualifiedExtractionName, string suffix)
        {
            if (string.IsNullOrEmpty(sapObjectName))
            {
                throw new Common.ArgumentNullOrEmptyException(nameof(sapObjectName));
            }

            this.NameConverter            = nameConverter;
            this.FullyQualifiedExtractionName                = fullyQualifiedExtractionName;
            this.SapObjectName            = sapObjectName;

            // Through the setter, so an empty suffix is stored as null.
            this.Suffix                   = suffix;
        }

        /// <summary>
        /// Sets the evaluator to use <see cref="ObjectNamingMode.Custom"/>.
        /// </summary>
        /// <param name="scriptEvaluator">A script evaluator instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="scriptEvaluator"/> is <see langword="null"/>.</exception>
        public void UseScriptEvaluator(XtractScriptEvaluator scriptEvaluator)
        {
            this.ScriptEvaluator = scriptEvaluator ?? throw new ArgumentNullException(nameof(scriptEvaluator));
        }

        /// <summary>
        /// Generates and returns a name for a storage object.
        /// </summary>
        /// <param name="dateTime">Date and time to use when appending a timestamp.</param>
        public string GenerateName(in DateTime dateTime)
        {
            string name = this.ObjectNamingMode switch
            {
                ObjectNamingMode.SAPObject      => this.SapObjectName,
                ObjectNamingMode.Custom         => this.CustomName,
                ObjectNamingMode.ExtractionName => this.FullyQualifiedExtractionName.ItemName,
                _                               => this.FullyQualifiedExtractionName.AsApiPath()
            };

            if (this.AppendsTimestamp)
            {
                // The timestamp is appended before script evaluation, so custom scripts see it;
                // for example 2024-03-05 14:07:09.123 adds "_2024_03_05_14_07_09_123".
                name += dateTime.ToString("_yyyy_MM_dd_HH_mm_ss_fff");
            }

            if (this.ObjectNamingMode == ObjectNamingMode.Custom && this.ScriptEvaluator != null)
            {
                // Scripts only run in Custom mode; without an evaluator the custom name is used as
                // it is.
                name = this.ScriptEvaluator.Initialize().Eval(name);
            }

            // The suffix is added after evaluation and the whole name goes through the converter,
            // so the converter's limits apply to the suffix as well.
            return this.NameConverter.Convert(name + this.Suffix);
        }

        /// <inheritdoc/>
        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "customName":
                    this.CustomName = reader.ReadString();
                    break;
                case "objectNamingMode":
                    this.ObjectNamingMode = reader.ReadEnum<ObjectNamingMode>();
                    break;
                case "appendsTimestamp":
                    this.AppendsTimestamp = reader.ReadBoolean();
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
            // Writes the raw fields so unset values stay null; the suffix is not saved and comes
            // from the constructor.
            writer.Write("customName", this.customName);
            writer.Write("objectNamingMode", this.objectNamingMode);
            writer.Write("appendsTimestamp", this.appendsTimestamp);
        }

    }
}
