/*
 * Models a conditional query expression that renders as a SQL IFF call. HandleNode rewrites the
 * three children bottom-up, rebuilds the node only if a child instance changed, then applies the
 * visitor to the result.
 */
using System;
using UiPath.ProcessMining.Database;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record IfNode(IBooleanExpression Condition, IExpression TrueValue, IExpression FalseValue)
    : Node, IExpression, IGroupByExpression
{
    public sealed override SqlFragment ToSql() => new($"IFF({Condition}, {TrueValue}, {FalseValue})");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        var condition = Condition;
        if (Condition != null)
        {
            // The cast throws if the visitor replaces the condition with a non-boolean node.
            condition = (IBooleanExpression)Condition.HandleNode(vf);
            changed = changed || !ReferenceEquals(condition, Condition);
        }

        var trueValue = TrueValue;
        if (TrueValue != null)
        {
            trueValue = (IExpression)TrueValue.HandleNode(vf);
            changed = changed || !ReferenceEquals(trueValue, TrueValue);
        }

        var falseValue = FalseValue;
        if (FalseValue != null)
        {
            falseValue = (IExpression)FalseValue.HandleNode(vf);
            changed = changed || !ReferenceEquals(falseValue, FalseValue);
        }

        // Keeping the same instance when nothing changed lets callers detect no-op rewrites by
        // reference.
        return vf(changed ? new IfNode(condition, trueValue, falseValue) : this);
    }
}
