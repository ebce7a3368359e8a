/*
 * Serializable record carrying FieldId references for a due-dates definition, with Newtonsoft.Json
 * attributes deciding how missing, null or default values are read and written.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// With IgnoreAndPopulate, writing omits a property equal to its DefaultValue of empty string, and
/// reading fills a missing property from that DefaultValue; NullValueHandling.Ignore skips null
/// values on write and null tokens on read.
/// </summary>
public record DueDatesDefinitionDto(
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId Name,
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? Type,
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId ActualDate,
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId ExpectedDate,
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId IsOnTime,
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? Cost,
    [property: DefaultValue("")] [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)] FieldId? Difference
);
