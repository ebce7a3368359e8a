/*
 * Holds a comma-separated list of expressions rendered inside parentheses, and lets a visitor
 * rewrite each element before the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record ExpressionList(IReadOnlyCollection<IExpression> Values) : Node, ISequenceExpression
{
    public sealed override SqlFragment ToSql()
    {
        return new($"({SqlFragment.Join(", ", Values)})");
    }

    public override INode HandleNode(Func<INode, INode> visit)
    {
        var values = Values.Select(value => (IExpression)value.HandleNode(visit)).ToList();
        // SequenceEqual compares with Equals rather than reference identity, so a value-equal
        // replacement keeps this instance.
        var changed = !values.SequenceEqual(Values);

        return visit(changed ? new ExpressionList(values) : this);
    }
}
