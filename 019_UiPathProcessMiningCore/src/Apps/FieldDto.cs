/*
 * Holds the properties shared by every field and sets kind-dependent defaults at construction.
 * Serialization picks the concrete record from the string "Type" value, Column or Calculated, and
 * falls back to ColumnFieldDto when the value is not recognised. Subtypes supply Type and
 * Dependencies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using JsonSubTypes;
using static JsonSubTypes.JsonSubtypes;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Apps;

[JsonConverter(typeof(JsonSubtypes), "Type")]
[KnownType(typeof(ColumnFieldDto)), KnownSubType(typeof(ColumnFieldDto), FieldType.Column)]
[KnownType(typeof(CalculatedFieldDto)), KnownSubType(typeof(CalculatedFieldDto), FieldType.Calculated)]
[FallBackSubType(typeof(ColumnFieldDto))]
public abstract partial record FieldDto
{
    [JsonConverter(typeof(StringEnumConverter))]
    public abstract FieldType Type { get; }

    public abstract HashSet<FieldId> Dependencies();

    public FieldId Id { get; init;}

    public string? Display { get; init; }

    [JsonConverter(typeof(StringEnumConverter))]
    [JsonProperty("kind")]
    public DataKind DataKind { get; init; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public JObject? Format { get; init; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsFilter { get; init; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsRcaCapable { get; init;}

    protected FieldDto(
        DataKind kind,
        FieldId id,
        string? display,
        FieldVisibility? fieldVisibility = null)
    {
        Id = id;
        Display = display;
        DataKind = kind;

        // A null visibility leaves IsFilter null, and the Ignore handling then drops it from the
        // JSON. Visible gives true, and any other value gives false.
        if (fieldVisibility is FieldVisibility visible)
            IsFilter = visible == FieldVisibility.Visible;

        // Boolean fields start with Yes/No display labels and Currency fields start with USD.
        // Other kinds get null, so no format is written. Because the property is init-only, an
        // object initializer or a with-expression can still replace it afterwards.
        Format = GetDefaultFormat(kind);
    }

    public virtual void CheckNonInternalIdentifiers()
    {
        Id.Value.CheckNonInternalIdentifier();
    }

    private static JObject? GetDefaultFormat(DataKind kind) =>
        kind switch
        {
            DataKind.Boolean =>
                new JObject()
                {
                    ["trueDisplay"] = "Yes",
                    ["falseDisplay"] = "No",
                },

            DataKind.Currency =>
                new JObject()
                {
                    ["currency"] = "USD",
                },
            _ => null,
        };
}
