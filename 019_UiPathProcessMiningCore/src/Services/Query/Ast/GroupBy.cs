/*
 * Builds a SQL GROUP BY clause in two shapes, each with an optional HAVING condition: a plain list
 * of grouping expressions, or GROUPING SETS made of parenthesized expression sets.
 * GroupByGrandTotal stands for the empty grouping set. Each HandleNode rewrites children bottom-up
 * and compares them with the originals. It rebuilds the node only when they differ, then passes
 * the result to visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record GroupByGrandTotal : Node, IGroupByExpression
{
    /// <summary>
    /// "()" is the SQL empty grouping set, which aggregates all rows into one total row.
    /// </summary>
    public sealed override SqlFragment ToSql() => new("()");

    /// <summary>
    /// With no children, only the visitor itself is applied.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> visit) => visit(this);
}

public record GroupBy(IReadOnlyCollection<IGroupByExpression> Expressions, IBooleanExpression? Having = null) : Node, IGroupBy
{
    /// <summary>
    /// Wraps one grouping expression in a one-element collection, leaving HAVING unset.
    /// </summary>
    public GroupBy(IGroupByExpression expression) : this([expression])
    {
    }

    public sealed override SqlFragment ToSql()
    {
        // With no expressions, the whole clause renders as empty text, including any HAVING.
        if (Expressions.Count == 0)
        {
            return new SqlFragment("");
        }
        return new($@"
                GROUP BY {SqlFragment.Join(", ", Expressions)}
                {SqlFragment.Optional(
                    $" HAVING {Having}"
                )}
            ");
    }

    public override INode HandleNode(Func<INode, INode> visit)
    {
        var expressions = Expressions.Select(expression => (IGroupByExpression)expression.HandleNode(visit)).ToList();
        // Elements are compared with Equals, so list changes are detected by value, while Having
        // below is compared by reference.
        var changed = !expressions.SequenceEqual(Expressions);

        var having = Having;
        if (Having != null)
        {
            having = (IBooleanExpression)Having.HandleNode(visit);
            changed = changed || !ReferenceEquals(having, Having);
        }

        return visit(changed ? new GroupBy(expressions, having) : this);
    }
}

public record GroupByExpressionSet(IReadOnlyCollection<IGroupByExpression> Expressions) : Node
{
    public sealed override SqlFragment ToSql() => new($"({SqlFragment.Join(", ", Expressions)})");

    public override INode HandleNode(Func<INode, INode> visit)
    {
        var expressions = Expressions.Select(expression => (IGroupByExpression)expression.HandleNode(visit)).ToList();
        var changed = !expressions.SequenceEqual(Expressions);

        return visit(changed ? new GroupByExpressionSet(expressions) : this);
    }
}

public record GroupByGroupingSets(IReadOnlyCollection<GroupByExpressionSet> Sets, IBooleanExpression? Having = null) : Node, IGroupBy
{
    public sealed override SqlFragment ToSql()
    {
        SqlFragment expressions = SqlFragment.Join(", ", Sets);
        return new($@"
                GROUP BY GROUPING SETS ({expressions})
                {SqlFragment.Optional(
                    $" HAVING {Having}"
                )}
            ");
    }

    public override INode HandleNode(Func<INode, INode> visit)
    {
        // Each set is rewritten through its own HandleNode and must come back as a
        // GroupByExpressionSet, or the cast throws.
        var sets = Sets.Select(set => (GroupByExpressionSet)set.HandleNode(visit)).ToList();
        var changed = !sets.SequenceEqual(Sets);

        var having = Having;
        if (Having != null)
        {
            having = (IBooleanExpression)Having.HandleNode(visit);
            changed = changed || !ReferenceEquals(having, Having);
        }

        return visit(changed ? new GroupByGroupingSets(sets, having) : this);
    }
}
