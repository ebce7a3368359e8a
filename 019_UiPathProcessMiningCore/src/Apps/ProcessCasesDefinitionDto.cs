/*
 * Describes where case data lives for an app: the table and the field that shows the case id, plus
 * optional fields for completion, trace status, package version, variation, start, end and
 * throughput time. Every property is serialized with Newtonsoft.Json, which omits null values and
 * values equal to their default, and fills in absent properties with their default when reading.
 */
using System.ComponentModel;
using Newtonsoft.Json;
namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Because Table has DefaultValue(""), an empty Table is left out of the JSON, and a missing one
/// reads back as "". The optional fields default to null, so they are omitted when unset.
/// </summary>
public record ProcessCasesDefinitionDto(
    [property: DefaultValue("")]
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] string Table,
    [property: DefaultValue("")]
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId DisplayCaseId,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? CaseIsCompleted = null,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? PtsTraceStatusColumn = null,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? PtsPackageVersionColumn = null,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? VariationId = null,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? Start = null,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? End = null,
    [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? ThroughputTime = null
    );
