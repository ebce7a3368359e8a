/*
 * Holds one data-model table: its identity, its attribute flags and the fields registered on it.
 * Fields are added one at a time through AddField, which also keeps the single primary key and the
 * list of reference fields in step with the field dictionary. Equality and hashing use only Id, so
 * two instances with the same Id but different Fqn or fields count as equal. Column lookups
 * through TryGetColumnField check that a column belongs to this table before it is turned into a
 * query expression.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Apps;

[DebuggerDisplay("{Id} ({Fqn})")]
public class Table : IEquatable<Table>
{
    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public Dictionary<FieldId, IField> Fields { get; } = new Dictionary<FieldId, IField>();

    public List<ReferenceField> ForeignKeys { get; } = new();

    public Table(string id, string fqn, bool isDeletedFromDataModel, TableAttributes attributes = TableAttributes.None, string? display = null)
    {
        Id =  id.CheckValidIdentifier();
        Fqn = fqn;
        IsDeletedFromDataModel = isDeletedFromDataModel;
        Attributes = attributes;
        Display = display;
    }

    public string Fqn { get; }
    public string Id { get; }
    public string? Display { get; }

    public bool IsDeletedFromDataModel { get; }
    public bool IsEventLogTable => Attributes.HasFlag(TableAttributes.EventLogTable);
    public bool IsEventsInputTable => Attributes.HasFlag(TableAttributes.EventsInputTable);
    public bool IsTransitionsTable => Attributes.HasFlag(TableAttributes.TransitionsTable);
    public bool IsUnionPartTable => Attributes.HasFlag(TableAttributes.UnionPartTable);
    public bool IsVirtualEventsTable => Attributes.HasFlag(TableAttributes.VirtualEventsTable);
    public TableAttributes Attributes { get; }

    /// <summary>
    /// Builds a new dictionary of only the ColumnField entries on every read, so adding to it
    /// leaves Fields unchanged.
    /// </summary>
    public Dictionary<FieldId, ColumnField> ColumnFields => Fields.Where(kv => kv.Value is ColumnField).ToDictionary(kv => kv.Key, kv => (ColumnField)kv.Value);

    public IdField? PrimaryKey { get; private set; }

    public static bool operator ==(Table? left, Table? right)
    {
        if (left is null)
        {
            return right is null;
        }

        return left.Equals(right);
    }

    public static bool operator !=(Table? left, Table? right) => !(left == right);

    /// <summary>
    /// Compares by Id alone, matching GetHashCode.
    /// </summary>
    public bool Equals(Table? other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(this, other))
            return true;

        return Id == other.Id;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as Table);
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate field Id before any other step. A second IdField is
    /// stored in Fields first and only then raises the multiple-ids error.
    /// </summary>
    public void AddField(IField field)
    {
        Fields.Add(field.Id, field);

        if (field is IdField idField)
        {
            if (PrimaryKey != null)
                throw new BadProcessAppModelException(ExceptionHandling.ErrorMessageKeys.MultipleTableIds, new Dictionary<string, string> { { "table", Id } });

            PrimaryKey = idField;
        }
        if (field is ReferenceField referenceField)
            ForeignKeys.Add(referenceField);
    }

    public IExpression? TryGetFieldAstExpression(ColumnField field) => TryGetColumnField(field)?.ToColumnReference;

    /// <summary>
    /// Returns the column only when its Table equals this one by Id, otherwise null; that null
    /// makes TryGetFieldAstExpression return null too.
    /// </summary>
    public virtual ColumnField? TryGetColumnField(ColumnField field) => field.Table == this ? field : null;
}
