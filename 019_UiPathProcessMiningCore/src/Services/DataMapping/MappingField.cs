/*
 * Describes how one source column maps to a target name, with per-type settings, a null check, a
 * uniqueness check, a mandatory flag and an optional validation type. The abstract record is
 * polymorphic under three serializers: Newtonsoft through JsonSubtypes, System.Text.Json through a
 * "dataType" discriminator, and data contracts through known types. Each concrete record fixes its
 * DataType and adds its own nullable DataTypeSettings. A new data type must be registered in all
 * three attribute lists, or that serializer cannot produce it.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using JsonSubTypes;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

/// <summary>
/// Newtonsoft picks the concrete record by reading the DataType value in the JSON and matching it
/// to a KnownSubType's MappingDataType. The System.Text.Json list below maps the same six records
/// to lowercase strings instead.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(JsonSubtypes), nameof(DataType))]
[KnownType(typeof(TextMappingField))]
[JsonSubtypes.KnownSubType(typeof(TextMappingField), MappingDataType.Text)]
[KnownType(typeof(IntegerMappingField))]
[JsonSubtypes.KnownSubType(typeof(IntegerMappingField), MappingDataType.Integer)]
[KnownType(typeof(NumberMappingField))]
[JsonSubtypes.KnownSubType(typeof(NumberMappingField), MappingDataType.Number)]
[KnownType(typeof(BooleanMappingField))]
[JsonSubtypes.KnownSubType(typeof(BooleanMappingField), MappingDataType.Boolean)]
[KnownType(typeof(DateMappingField))]
[JsonSubtypes.KnownSubType(typeof(DateMappingField), MappingDataType.Date)]
[KnownType(typeof(DateTimeMappingField))]
[JsonSubtypes.KnownSubType(typeof(DateTimeMappingField), MappingDataType.DateTime)]
[JsonPolymorphic(TypeDiscriminatorPropertyName = "dataType")]
[JsonDerivedType(typeof(TextMappingField), "text")]
[JsonDerivedType(typeof(IntegerMappingField), "integer")]
[JsonDerivedType(typeof(NumberMappingField), "number")]
[JsonDerivedType(typeof(BooleanMappingField), "boolean")]
[JsonDerivedType(typeof(DateMappingField), "date")]
[JsonDerivedType(typeof(DateTimeMappingField), "datetime")]
public abstract record MappingField
{
    /// <summary>
    /// Only System.Text.Json ignores this, because it writes its own discriminator; Newtonsoft
    /// still writes the getter and reads it back to choose the subtype.
    /// </summary>
    [JsonIgnore]
    public abstract MappingDataType DataType { get; }

    [Newtonsoft.Json.JsonRequired]
    public required string SourceName { get; init; }

    [Newtonsoft.Json.JsonRequired]
    public required string TargetName { get; init; }

    /// <summary>
    /// Newtonsoft rejects JSON where this is missing or null, so this default applies only to
    /// instances built in code or by the other serializers. IsUnique, by contrast, falls back to
    /// its default when absent.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
    public DataCheckConfig IsNotNull { get; init; } = new(Nulls: false, DataLoadIssueSeverity: Services.DataMapping.Severity.Warning);

    public DataCheckConfig IsUnique { get; init; } = new(Nulls: false, DataLoadIssueSeverity: Services.DataMapping.Severity.Warning);

    public bool IsMandatory { get; init; } = true;

    public ValidationType? ValidationType { get; init; }
}

public record TextMappingField : MappingField
{
    [JsonIgnore]
    public override MappingDataType DataType => MappingDataType.Text;

    public TextDataTypeSettings? DataTypeSettings { get; init; } = null;
}

public record IntegerMappingField : MappingField
{
    [JsonIgnore]
    public override MappingDataType DataType => MappingDataType.Integer;

    public IntegerDataTypeSettings? DataTypeSettings { get; init; } = null;
}

public record NumberMappingField : MappingField
{
    [JsonIgnore]
    public override MappingDataType DataType => MappingDataType.Number;

    public NumberDataTypeSettings? DataTypeSettings { get; init; } = null;
}

public record BooleanMappingField : MappingField
{
    [JsonIgnore]
    public override MappingDataType DataType => MappingDataType.Boolean;

    public BooleanDataTypeSettings? DataTypeSettings { get; init; } = null;
}

public record DateMappingField : MappingField
{
    [JsonIgnore]
    public override MappingDataType DataType => MappingDataType.Date;

    public DateDataTypeSettings? DataTypeSettings { get; init; } = null;
}

public record DateTimeMappingField : MappingField
{
    [JsonIgnore]
    public override MappingDataType DataType => MappingDataType.DateTime;

    public DateTimeDataTypeSettings? DataTypeSettings { get; init; } = null;
}
