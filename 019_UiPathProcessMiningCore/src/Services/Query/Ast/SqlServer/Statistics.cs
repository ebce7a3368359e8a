using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

/// <summary>
/// Statistics on columns of a table. Without a name, the name is derived from the table, the way
/// column-store index names are; Auto lets the server drop the statistics when the table changes.
/// </summary>
public record CreateStatistics(ITableName Table, IReadOnlyCollection<ColumnName> Columns, IndexName? Name, bool Auto)
    : Node, IStatement
{
    public CreateStatistics(IndexName name, ITableName table, ColumnName column) : this(table, [column], name, false)
    {
    }

    public sealed override SqlFragment ToSql() =>
        $"CREATE STATISTICS {Name ?? new IndexName(QueryConstants.ReservedName($"stats:{Table.Value}"))} ON {Table} ({SqlFragment.Join(", ", Columns)}){(Auto ? new SqlFragment(" WITH AUTO_DROP = ON") : new SqlFragment(""))}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var table = Visit(Table, vf, ref changed);
        var columns = Visit(Columns, vf, ref changed);
        var name = Visit(Name, vf, ref changed);
        return vf(changed ? new CreateStatistics(table, columns, name, Auto) : this);
    }
}

/// <summary>
/// Drops the index of that name from whichever table holds it; nothing happens when there is none.
/// </summary>
public record DropIndexIfExists(IndexName Index) : Node, IStatement
{
    public sealed override SqlFragment ToSql() => $"""
        DECLARE @drop NVARCHAR(MAX) = (SELECT TOP 1 N'DROP INDEX ' + QUOTENAME(i.name) + N' ON ' + QUOTENAME(SCHEMA_NAME(o.schema_id)) + N'.' + QUOTENAME(o.name)
            FROM sys.indexes i JOIN sys.objects o ON o.object_id = i.object_id WHERE i.name = {new ConstantUnicodeText(Index.Value)});
        IF @drop IS NOT NULL EXEC sp_executesql @drop
        """;

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var index = Visit(Index, vf, ref changed);
        return vf(changed ? new DropIndexIfExists(index) : this);
    }
}

/// <summary>
/// The number of bytes of a value.
/// </summary>
public record DataLength(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => false;

    public override SqlFragment Operation() => new("DATALENGTH");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var argument = Visit(Argument, vf, ref changed);
        return vf(changed ? new DataLength(argument) : this);
    }
}
