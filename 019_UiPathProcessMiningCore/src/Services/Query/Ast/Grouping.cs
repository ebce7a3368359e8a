/*
 * Wraps expressions in SQL GROUPING and GROUPING_ID calls, usable both as expressions and as
 * group-by items. As with the other nodes, HandleNode rewrites the children first, copies the
 * record only when they changed, and then hands the result to vf.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Grouping(IExpression Expression) : Node, IExpression, IGroupByExpression
{
    public override SqlFragment ToSql() => $"GROUPING({Expression})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        var Expression = this.Expression;
        if (this.Expression is not null)
        {
            Expression = (IExpression)Expression.HandleNode(vf);
            shouldCreateNew |= Expression != this.Expression;
        }

        return vf(shouldCreateNew ? new Grouping(Expression) : this);
    }
}

public record GroupingId(IReadOnlyCollection<IExpression> Expressions) : Node, IExpression, IGroupByExpression
{
    /// <summary>
    /// Wraps a single expression in a one-element list, so it renders as GROUPING_ID(x).
    /// </summary>
    public GroupingId(IExpression expression)
        : this(new List<IExpression> { expression })
    {
    }

    /// <summary>
    /// Two expressions a and b render as GROUPING_ID(a, b).
    /// </summary>
    public override SqlFragment ToSql() => $"GROUPING_ID({SqlFragment.Join(", ", Expressions)})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var shouldCreateNew = false;

        var Expressions = this.Expressions.Select(x => (IExpression)x.HandleNode(vf)).ToList();
        // SequenceEqual compares elements with Equals, so record children that are equal by value
        // count as unchanged here.
        shouldCreateNew |= !Expressions.SequenceEqual(this.Expressions);

        return vf(shouldCreateNew ? new GroupingId(Expressions) : this);
    }
}
