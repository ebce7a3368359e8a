/*
 * Represents the MIN aggregation over one argument. It is flagged as an aggregation and rebuilt
 * bottom-up during tree rewrites.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Min(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("MIN");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        // Returning this when nothing changed lets callers detect a no-op rewrite by comparing
        // references with the original tree.
        return vf(changed
            ? new Min(Argument)
            : this);
    }
}
