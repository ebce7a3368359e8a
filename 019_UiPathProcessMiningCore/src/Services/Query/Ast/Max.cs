/*
 * Represents the MAX aggregation over one argument. Tree rewrites rebuild it only when the
 * argument object changes.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Max(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("MAX");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            // The cast requires the rewrite to return an IExpression. A vf that swaps the argument
            // for another node kind throws InvalidCastException here.
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        return vf(changed
            ? new Max(Argument)
            : this);
    }
}
