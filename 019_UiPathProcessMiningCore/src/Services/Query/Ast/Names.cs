namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Alias given to a select column.
/// </summary>
public record ColumnAlias(string Value) : FieldIdentifier(Value)
{
    public ColumnAlias(Apps.DataModel.ColumnId column) : this(column.Value)
    {
    }

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Alias of a table source, such as the name of a common table expression.
/// </summary>
public record TableAlias(string Value) : SingleIdentifier(Value), ITableSource
{
    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Alias of an inline common table expression. Each instance has its own Guid, so two CTEs that
/// share a name stay apart until the CTEs are flattened and renamed.
/// </summary>
public record CteAlias(string Value) : SingleIdentifier(Value)
{
    public Guid Guid { get; init; } = Guid.NewGuid();

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Table, view or sequence qualified by its schema: "schema"."name".
/// </summary>
public record SchemaLevelResource(string Schema, string Value) : Node, ITableName, ISequenceName
{
    public override SqlFragment ToSql() => $"{new SchemaName(Schema)}.{new TableName(Value)}";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

/// <summary>
/// Table, view or sequence qualified by database and schema: "db"."schema"."name".
/// </summary>
public record DatabaseLevelResource(string Database, string Schema, string Value) : Node, ITableName, ISequenceName
{
    public override SqlFragment ToSql() => $"{new SchemaName(Database)}.{new SchemaName(Schema)}.{new TableName(Value)}";

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record TableNameWithAlias(ITableName Table, TableAlias Alias) : Node, ITableSource
{
    public override SqlFragment ToSql() => $"{Table} AS {Alias}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var table = Visit(Table, vf, ref changed);
        var alias = Visit(Alias, vf, ref changed);
        return vf(changed ? new TableNameWithAlias(table, alias) : this);
    }
}
