/*
 * Represents an aggregation that emits ANY_VALUE, which takes some value of the argument within
 * each group. Tree rewrites rebuild it bottom-up from its argument.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Any(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("ANY_VALUE");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            // Reuse is decided by reference equality, not record value equality. A rewritten child
            // that merely equals the old one still produces a new Any.
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        return vf(changed
            ? new Any(Argument)
            : this);
    }
}
