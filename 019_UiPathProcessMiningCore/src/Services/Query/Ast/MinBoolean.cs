/*
 * Represents a MIN aggregation as a record type separate from Min. Both emit MIN, but rewrites
 * here always rebuild a MinBoolean.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record MinBoolean(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("MIN");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        // changed starts false, and only the single argument can set it.
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        return vf(changed
            ? new MinBoolean(Argument)
            : this);
    }
}
