/*
 * SQL Server forms of data types, expressions and statements. They cover BIT and DATETIME2 types,
 * IIF for conditional values, % for modulo, JSON_VALUE, NEXT VALUE FOR, OFFSET/FETCH paging, DROP
 * IF EXISTS, clustered columnstore indexes, sequences, CREATE OR ALTER VIEW and a MERGE that puts
 * its CTEs first. Each record renders its own text with its children spliced in. Like the generic
 * nodes, it rebuilds itself in HandleNode only when a visited child comes back as another
 * instance, then passes the result to the visitor function.
 */
using System.Data;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

// SQL Server forms of nodes whose generic SQL differs there; SqlServerTransformerService puts
// them in place.

public record DataTypeBoolean() : DataType("BIT", DbType.Boolean);

/// <summary>
/// DATETIME2 is paired with DbType.DateTime2 rather than DbType.DateTime, matching that type's
/// wider range and precision.
/// </summary>
public record DataTypeTimestamp() : DataType("DATETIME2", DbType.DateTime2);

/// <summary>
/// SQL_VARIANT maps to DbType.Object because a variant column can hold values of several types.
/// </summary>
public record DataTypeVariant() : DataType("SQL_VARIANT", DbType.Object);

public record DataTypeInt() : DataType("INT", DbType.Int32);

/// <summary>
/// Conditional value such as IIF(x IS NULL, 0, x); the condition stays boolean and only the two
/// branches are values.
/// </summary>
public record IfNode(IBooleanExpression Condition, IExpression TrueValue, IExpression FalseValue)
    : Node, IExpression, IGroupByExpression
{
    public sealed override SqlFragment ToSql() => $"IIF({Condition}, {TrueValue}, {FalseValue})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var condition = Visit(Condition, vf, ref changed);
        var trueValue = Visit(TrueValue, vf, ref changed);
        var falseValue = Visit(FalseValue, vf, ref changed);
        return vf(changed ? new IfNode(condition, trueValue, falseValue) : this);
    }
}

public record Modulo(IExpression Lhs, IExpression Rhs) : Node, IExpression
{
    /// <summary>
    /// The parentheses keep the grouping inside larger arithmetic, so a % b times c renders as (a %
    /// b) * c.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"({Lhs} % {Rhs})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Visit(Lhs, vf, ref changed);
        var rhs = Visit(Rhs, vf, ref changed);
        return vf(changed ? new Modulo(lhs, rhs) : this);
    }
}

/// <summary>
/// Text at a path of a JSON value; the path a.b becomes the JSON path $.a.b.
/// </summary>
public record JsonValue(IExpression JsonExpression, string Path) : Node, IFunction
{
    public bool IsAggregation => false;

    /// <summary>
    /// Path is a plain string, not a node, so HandleNode never visits it. The JSON path goes into
    /// the SQL as a Unicode text constant, not as raw SQL text.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"JSON_VALUE({JsonExpression}, {new ConstantUnicodeText("$." + Path)})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var json = Visit(JsonExpression, vf, ref changed);
        return vf(changed ? new JsonValue(json, Path) : this);
    }
}

public record NextValue(ISequenceName SequenceName) : Node, IExpression
{
    /// <summary>
    /// Each evaluation takes a new value from the sequence, so each row that uses this expression
    /// gets its own number.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"NEXT VALUE FOR {SequenceName}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var sequenceName = Visit(SequenceName, vf, ref changed);
        return vf(changed ? new NextValue(sequenceName) : this);
    }
}

/// <summary>
/// Paging that follows ORDER BY: skip Offset rows, then return at most UpperBound rows when it
/// is set.
/// </summary>
public record OffsetFetch(IExpression Offset, IExpression? UpperBound) : Node
{
    /// <summary>
    /// A null limit gives offset 0 and no upper bound, which renders OFFSET 0 ROWS; SQL Server
    /// accepts FETCH only after an OFFSET.
    /// </summary>
    public OffsetFetch(Limit? limit) : this(limit?.Offset ?? new ConstantInteger(0), limit?.UpperBound)
    {
    }

    public sealed override SqlFragment ToSql() =>
        $"OFFSET {Offset} ROWS{SqlFragment.Optional($" FETCH NEXT {UpperBound} ROWS ONLY")}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var offset = Visit(Offset, vf, ref changed);
        // UpperBound may be null, and the single-child Visit returns a null child as it is.
        var upperBound = Visit(UpperBound, vf, ref changed);
        return vf(changed ? new OffsetFetch(offset, upperBound) : this);
    }
}

public record DropTableIfExists(ITableName Name) : Node, IStatement
{
    /// <summary>
    /// IF EXISTS makes the drop do nothing when the table is missing, so running it again does not
    /// fail.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"DROP TABLE IF EXISTS {Name}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var name = Visit(Name, vf, ref changed);
        return vf(changed ? new DropTableIfExists(name) : this);
    }
}

/// <summary>
/// The rows are kept in the order of OrderBy when it is given.
/// </summary>
public record AddClusteredColumnStoreIndex(ITableName Table, IReadOnlyCollection<ColumnName>? OrderBy, IndexName Index) : Node, IStatement
{
    /// <summary>
    /// Form without row ordering: OrderBy is null.
    /// </summary>
    public AddClusteredColumnStoreIndex(ITableName table, IndexName index) : this(table, null, index)
    {
    }

    public sealed override SqlFragment ToSql() =>
        $"CREATE CLUSTERED COLUMNSTORE INDEX {Index} ON {Table}{SqlFragment.Optional($" ORDER ({SqlFragment.Join(", ", OrderBy)})")}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var table = Visit(Table, vf, ref changed);
        // OrderBy is checked for null first because the list overload of Visit needs a collection;
        // a null order stays null.
        var orderBy = OrderBy is null ? null : Visit(OrderBy, vf, ref changed);
        var index = Visit(Index, vf, ref changed);
        return vf(changed ? new AddClusteredColumnStoreIndex(table, orderBy, index) : this);
    }
}

public record DropSequenceIfExists(ISequenceName SequenceName) : Node, IStatement
{
    /// <summary>
    /// As with DropTableIfExists, a missing sequence is not an error.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"DROP SEQUENCE IF EXISTS {SequenceName}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var sequenceName = Visit(SequenceName, vf, ref changed);
        return vf(changed ? new DropSequenceIfExists(sequenceName) : this);
    }
}

/// <summary>
/// Sequence that starts at 1 and counts up by 1, like the generic CreateOrReplaceSequence.
/// </summary>
public record CreateSequence(ISequenceName SequenceName) : Node, IStatement
{
    /// <summary>
    /// There is no OR REPLACE here, so replacing an existing sequence takes a DropSequenceIfExists
    /// before this statement.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"CREATE SEQUENCE {SequenceName} AS BIGINT START WITH 1 INCREMENT BY 1";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var sequenceName = Visit(SequenceName, vf, ref changed);
        return vf(changed ? new CreateSequence(sequenceName) : this);
    }
}

/// <summary>
/// SQL Server has CREATE OR ALTER VIEW in place of CREATE OR REPLACE VIEW.
/// </summary>
public record CreateOrReplaceViewFromQuery(ITableName TableName, ISelect Definition, ReplaceMode Replace) : Node, IStatement
{
    /// <summary>
    /// Only ReplaceMode.Replace adds OR ALTER. Every other mode, KeepExisting included, renders a
    /// plain CREATE VIEW, because no IF NOT EXISTS part is written here.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"CREATE{(Replace == ReplaceMode.Replace ? new SqlFragment(" OR ALTER") : new SqlFragment(""))} VIEW {TableName} AS\n{Definition}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var tableName = Visit(TableName, vf, ref changed);
        var definition = Visit(Definition, vf, ref changed);
        return vf(changed ? new CreateOrReplaceViewFromQuery(tableName, definition, Replace) : this);
    }
}

/// <summary>
/// MERGE whose source CTEs are written before the statement, where SQL Server wants them.
/// </summary>
public record SqlServerMerge(
    MergeInto MergeInto,
    MergeUsing MergeUsing,
    MergeOnSearchCondition SearchCondition,
    IReadOnlyCollection<MergeWhenMatchedThen> WhenMatched,
    MergeWhenNotMatchedByTargetThen? WhenNotMatchedByTarget,
    MergeWhenNotMatchedBySourceThen? WhenNotMatchedBySource,
    With? With) : Node, IStatement
{
    /// <summary>
    /// The clause order is fixed: With first, then INTO, USING, ON, each matched branch in list
    /// order, then the two optional not-matched branches. The closing semicolon is needed because
    /// SQL Server requires MERGE to be terminated.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"""
            {With}
            MERGE {MergeInto}
            {MergeUsing}
            {SearchCondition}
            {SqlFragment.Join(" ", WhenMatched)}
            {WhenNotMatchedByTarget}
            {WhenNotMatchedBySource};
        """;

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var mergeInto = Visit(MergeInto, vf, ref changed);
        var mergeUsing = Visit(MergeUsing, vf, ref changed);
        var searchCondition = Visit(SearchCondition, vf, ref changed);
        var whenMatched = Visit(WhenMatched, vf, ref changed);
        var byTarget = Visit(WhenNotMatchedByTarget, vf, ref changed);
        var bySource = Visit(WhenNotMatchedBySource, vf, ref changed);
        // Children are visited in declaration order, so With is rewritten after the branches even
        // though it is written first.
        var with = Visit(With, vf, ref changed);
        return vf(changed
            ? new SqlServerMerge(mergeInto, mergeUsing, searchCondition, whenMatched, byTarget, bySource, with)
            : this);
    }
}
