/*
 * JSON form of a tags definition. A missing Name is filled from the declared empty default on
 * read, and on write Name or Type is left out when it is null or equals its default.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Apps;

public record TagsDefinitionDto(
    [property:DefaultValue("")]
    [property: JsonProperty(
        DefaultValueHandling = DefaultValueHandling.Populate | DefaultValueHandling.Ignore,
        NullValueHandling = NullValueHandling.Ignore
    )]
    FieldId Name,
    [property: JsonProperty(
        DefaultValueHandling = DefaultValueHandling.Populate | DefaultValueHandling.Ignore,
        NullValueHandling = NullValueHandling.Ignore
    )]
    FieldId? Type = null
);
