using System.Diagnostics;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// A field stored as a column of its table. Fields are equal when their ids are.
/// </summary>
[DebuggerDisplay("{DebugName}")]
public record ColumnField : IField
{
    public ColumnField(ColumnFieldDto field, bool exists, ColumnDataType dataType, bool isRestricted, bool isUserConfiguredPrimaryKey, Table table)
    {
        Id = field.Id;
        Column = field.Column;
        Display = field.Display ?? field.Id.Value;
        DataKind = field.DataKind;
        Exists = exists;
        DatabaseType = dataType;
        IsRestricted = isRestricted;
        IsUserConfiguredPrimaryKey = isUserConfiguredPrimaryKey;
        Table = table;
    }

    public FieldId Id { get; init; }
    public ColumnId Column { get; init; }
    public string Display { get; init; }
    public DataKind DataKind { get; init; }
    public bool Exists { get; init; }
    public ColumnDataType DatabaseType { get; init; }
    public bool IsRestricted { get; init; }
    public bool IsUserConfiguredPrimaryKey { get; init; }
    public Table Table { get; init; }

    public string DebugName => $"{Table.Fqn}.{Column} ({GetType().Name})";

    /// <summary>The table id and column, as the warehouse descriptions key them.</summary>
    public string DbId => $"{Table.Id}.{Column}";

    /// <summary>The column qualified with its table's name, as a query on the table reads it.</summary>
    public IExpression ToColumnReference => new ColumnReference($"{Table.Fqn}.{Column.Value}");

    public IExpression ToAst(IAstExpressionResolver resolver) => resolver.ResolveField(this);

    public bool Equals(IField? other) => other is not null && Id.Equals(other.Id);

    public virtual bool Equals(ColumnField? other) => Equals((IField?)other);

    public override int GetHashCode() => Id.GetHashCode();
}

/// <summary>
/// A foreign key: a column holding the id of a row of another table. The referenced field is
/// looked up when read, so it may belong to a table added after this one.
/// </summary>
public record ReferenceField : ColumnField
{
    private readonly IAppObjectResolver _resolver;
    private readonly FieldId _reference;

    public ReferenceField(ReferenceFieldDto field, bool exists, ColumnDataType dataType, bool isRestricted, Table table, IAppObjectResolver resolver)
        : base(field, exists, dataType, isRestricted, false, table)
    {
        _resolver = resolver;
        _reference = field.Reference;
    }

    public ColumnField Reference => (ColumnField)_resolver.GetField(_reference);

    public virtual bool Equals(ReferenceField? other) => base.Equals(other);

    public override int GetHashCode() => base.GetHashCode();
}
