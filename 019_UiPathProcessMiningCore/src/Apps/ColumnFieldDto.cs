/*
 * Represents a field that is backed directly by a data-model column, and builds one either from a
 * database column type or from a data kind. JSON deserialization first reaches this record through
 * the base record's "Type" discriminator. It then picks IdFieldDto or ReferenceFieldDto from the
 * "kind" value, and falls back to a plain ColumnFieldDto for any other kind. Identifier checks
 * cover both the field id and the column name. Only reference fields report a dependency, which is
 * the field they point to.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Queries;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace UiPath.ProcessMining.Core.Apps;

[JsonConverter(typeof(JsonSubTypes.JsonSubtypes), "kind")]
[KnownType(typeof(IdFieldDto)), KnownSubType(typeof(IdFieldDto), DataKind.Id)]
[KnownType(typeof(ReferenceFieldDto)), KnownSubType(typeof(ReferenceFieldDto), DataKind.Reference)]
[FallBackSubType(typeof(ColumnFieldDto))]
public partial record ColumnFieldDto
    : FieldDto
{
    /// <summary>
    /// Maps the storage type to a data kind: Text to Nominal, Boolean to Boolean, Number and Float
    /// to Numeric, Date and TimestampNtz to Timestamp, and Unknown to Ordinal. LegacyIngestion is
    /// rejected with ArgumentException, and any unlisted value raises SwitchExpressionException.
    /// The result is always a plain ColumnFieldDto, never an Id or Reference subtype.
    /// </summary>
    public static ColumnFieldDto FromColumnDataType(ColumnDataType dbType,
                                                    ColumnId name,
                                                    FieldId? id = null,
                                                    string? display = null,
                                                    FieldVisibility? fieldVisibility = null)
        => dbType switch
        {
            ColumnDataType.Text =>
                new (name, DataKind.Nominal, id, display, fieldVisibility),
                
            ColumnDataType.Boolean =>
                new (name, DataKind.Boolean, id, display, fieldVisibility),
                
            ColumnDataType.Number or ColumnDataType.Float =>
                new (name, DataKind.Numeric, id, display, fieldVisibility),
                
            ColumnDataType.Date or ColumnDataType.TimestampNtz =>
                new (name, DataKind.Timestamp, id, display, fieldVisibility),

            ColumnDataType.Unknown =>
                new (name, DataKind.Ordinal, id, display, fieldVisibility),

            ColumnDataType.LegacyIngestion =>
                throw new ArgumentException("this value cannot appear in this context", nameof(dbType)),

            _ =>
                throw new SwitchExpressionException(dbType)
        };

    /// <summary>
    /// Chooses the subtype from the kind: Id gives IdFieldDto, and Reference gives
    /// ReferenceFieldDto but throws ArgumentNullException when referenceId is null. Every other
    /// kind gives a plain ColumnFieldDto. No visibility is passed, so IsFilter stays unset on the
    /// result.
    /// </summary>
    public static ColumnFieldDto FromFieldKind(DataKind kind,
                                               ColumnId name,
                                               FieldId? id = null,
                                               string? display = null,
                                               FieldId? referenceId = null)
        => kind switch
        {
            DataKind.Id =>
                new IdFieldDto(name, id, display),

            DataKind.Reference
                when referenceId is FieldId reference =>
                new ReferenceFieldDto(reference, name, id, display),

            DataKind.Reference =>
                throw new ArgumentNullException(nameof(referenceId)),
                
            _ => new (name, kind, id, display)
        };

    public override FieldType Type => FieldType.Column;

    public override void CheckNonInternalIdentifiers()
    {
        base.CheckNonInternalIdentifiers();
        // The column name goes through the same identifier check that the base call applies to the
        // field id.
        Column.Value.CheckNonInternalIdentifier();
    }

    /// <summary>The name of this column in the data model.</summary>
    [JsonProperty("name")]
    public ColumnId Column { get; }

    public override HashSet<FieldId> Dependencies() => new ();
}

public record IdFieldDto
    : ColumnFieldDto
{
    public IdFieldDto(ColumnId name, FieldId? id = null, string? display = null, FieldVisibility? fieldVisibility = null)
        : base(name, DataKind.Id, id, display, fieldVisibility)
    {
    }
}

public record ReferenceFieldDto
    : ColumnFieldDto
{
    public ReferenceFieldDto(FieldId reference, ColumnId name, FieldId? id = null, string? display = null, FieldVisibility? fieldVisibility = null)
        : base(name, DataKind.Reference, id, display, fieldVisibility)
    {
        Reference = reference;
    }

    public FieldId Reference { get; }

    /// <summary>
    /// Returns a new set holding only the referenced field, whereas plain column fields return an
    /// empty set.
    /// </summary>
    public override HashSet<FieldId> Dependencies() => new() { Reference };
}
