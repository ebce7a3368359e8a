/*
 * Represents an aggregation that emits the same ANY_VALUE operator as Any, but as a separate
 * record type. HandleNode rebuilds an AnyBoolean, never an Any.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record AnyBoolean(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("ANY_VALUE");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        // A null argument is left null and is not visited, so vf receives this node unchanged.
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        return vf(changed
            ? new AnyBoolean(Argument)
            : this);
    }
}
