/*
 * SQL syntax-tree nodes for query clauses and table sources. Each node renders itself with ToSql
 * as a SqlFragment. HandleNode rewrites children first: each child goes through Visit, which sets
 * a shared changed flag. A new node is built only when some child changed, and vf is then applied
 * to that node or to the unchanged instance. Untouched subtrees therefore keep their identity.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Where(IBooleanExpression Condition) : Node
{
    public sealed override SqlFragment ToSql() => $"WHERE {Condition}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var condition = Visit(Condition, vf, ref changed);
        return vf(changed ? new Where(condition) : this);
    }
}

/// <summary>
/// At most UpperBound rows, after skipping Offset rows.
/// </summary>
public record Limit(IExpression UpperBound, IExpression? Offset = null) : Node
{
    /// <summary>
    /// The OFFSET text is wrapped in SqlFragment.Optional, whose result decides whether it appears
    /// when Offset is null.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"LIMIT {UpperBound}{SqlFragment.Optional($" OFFSET {Offset}")}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var upperBound = Visit(UpperBound, vf, ref changed);
        // Both children set the same flag, so a change to either one rebuilds the whole Limit.
        var offset = Visit(Offset, vf, ref changed);
        return vf(changed ? new Limit(upperBound, offset) : this);
    }
}

/// <summary>
/// WITH clause; with no expressions it renders nothing.
/// </summary>
public record With(IReadOnlyCollection<CommonTableExpression> CommonTableExpressions) : Node
{
    /// <summary>
    /// Wraps a single expression in a one-element collection.
    /// </summary>
    public With(CommonTableExpression commonTableExpression) : this([commonTableExpression])
    {
    }

    /// <summary>
    /// An empty collection renders an empty fragment, so a With can be interpolated without a
    /// check. Several expressions are joined by a comma and a newline, for example WITH a AS (...),
    /// then b AS (...) on the next line.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        CommonTableExpressions.Count == 0 ? "" : new SqlFragment($"WITH {SqlFragment.Join(",\n", CommonTableExpressions)}");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var ctes = Visit(CommonTableExpressions, vf, ref changed);
        return vf(changed ? new With(ctes) : this);
    }
}

public record CommonTableExpression(TableAlias Identifier, ISelect SelectClause) : Node
{
    /// <summary>
    /// Renders one entry of the WITH list in the form alias AS (select).
    /// </summary>
    public sealed override SqlFragment ToSql() => $"{Identifier} AS ({SelectClause})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var identifier = Visit(Identifier, vf, ref changed);
        var select = Visit(SelectClause, vf, ref changed);
        return vf(changed ? new CommonTableExpression(identifier, select) : this);
    }
}

/// <summary>
/// Common table expression written where it is used as a table source. Transforms hoist it into
/// the WITH clause of the enclosing query and put its alias in its place.
/// </summary>
public record InlineCommonTableExpression(CteAlias Alias, ISelect Select) : Node, ITableSource
{
    /// <summary>
    /// Renders the same SQL as TableSourceInlineSubquery, so an expression that is not hoisted
    /// still reads as an aliased subquery.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"({Select}) AS {Alias}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var alias = Visit(Alias, vf, ref changed);
        var select = Visit(Select, vf, ref changed);
        return vf(changed ? new InlineCommonTableExpression(alias, select) : this);
    }
}

/// <summary>
/// Column of an inline common table expression; transforms turn it into a ColumnReference on the
/// alias the expression gets.
/// </summary>
public record CteColumnReference(CteAlias CteAlias, ColumnName Column) : Node, IExpression, IGroupByExpression
{
    public CteColumnReference(CteAlias cteAlias, string column) : this(cteAlias, new ColumnName(column))
    {
    }

    public sealed override SqlFragment ToSql() => $"{CteAlias}.{Column}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var cteAlias = Visit(CteAlias, vf, ref changed);
        var column = Visit(Column, vf, ref changed);
        return vf(changed ? new CteColumnReference(cteAlias, column) : this);
    }
}

/// <summary>
/// Selects whose rows are appended with UNION ALL.
/// </summary>
public record UnionList(IReadOnlyCollection<ISelect> Queries, With? With = null) : Node, ISelect
{
    /// <summary>
    /// The WITH clause comes first on its own line, and an empty With leaves that line blank. UNION
    /// ALL keeps duplicate rows across the queries.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"""
            {With}
            {SqlFragment.Join("\nUNION ALL\n", Queries)}
        """;

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var queries = Visit(Queries, vf, ref changed);
        var with = Visit(With, vf, ref changed);
        return vf(changed ? new UnionList(queries, with) : this);
    }
}

public record TableSourceJoin(ITableSource Lhs, ITableSource Rhs, JoinType JoinType, IBooleanExpression Condition)
    : Node, ITableSource
{
    public sealed override SqlFragment ToSql()
    {
        // An unknown JoinType throws only when the node is rendered, not when it is built.
        SqlFragment join = JoinType switch
        {
            JoinType.Inner => "INNER JOIN",
            JoinType.LeftOuter => "LEFT OUTER JOIN",
            JoinType.RightOuter => "RIGHT OUTER JOIN",
            JoinType.FullOuter => "FULL OUTER JOIN",
            _ => throw new ArgumentOutOfRangeException(nameof(JoinType), JoinType, "Unknown join type"),
        };
        return $"{Lhs}\n{join} {Rhs} ON {Condition}";
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Visit(Lhs, vf, ref changed);
        var rhs = Visit(Rhs, vf, ref changed);
        var condition = Visit(Condition, vf, ref changed);
        // JoinType is not visited, and the with-copy keeps it unchanged.
        return vf(changed ? this with { Lhs = lhs, Rhs = rhs, Condition = condition } : this);
    }
}

/// <summary>
/// Subquery used as a table source under an alias.
/// </summary>
public record TableSourceInlineSubquery(TableAlias Alias, ISelect Select) : Node, ITableSource
{
    /// <summary>
    /// The alias is required because the subquery's columns are referenced through it.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"({Select}) AS {Alias}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var alias = Visit(Alias, vf, ref changed);
        var select = Visit(Select, vf, ref changed);
        return vf(changed ? new TableSourceInlineSubquery(alias, select) : this);
    }
}
