/*
 * Represents a SQL greater-than comparison of two expressions. Rewriting visits both operands
 * first, then applies visit to this node.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record BooleanOperatorGreater(IExpression Lhs, IExpression Rhs) : ExpressionBooleanOperator(Lhs, Rhs)
{
    protected sealed override SqlFragment Operator => new(">");

    public override INode HandleNode(Func<INode, INode> visit)
    {
        var changed = false;

        var lhs = Lhs;
        if (Lhs != null)
        {
            lhs = (IExpression)Lhs.HandleNode(visit);
            changed = changed || !ReferenceEquals(lhs, Lhs);
        }

        var rhs = Rhs;
        if (Rhs != null)
        {
            rhs = (IExpression)Rhs.HandleNode(visit);
            changed = changed || !ReferenceEquals(rhs, Rhs);
        }

        // The node is rebuilt only when an operand comes back as a different object, so untouched
        // subtrees stay shared.
        return visit(changed ? new BooleanOperatorGreater(lhs, rhs) : this);
    }
}
