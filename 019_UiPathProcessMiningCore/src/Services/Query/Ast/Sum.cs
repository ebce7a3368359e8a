/*
 * Represents the SUM aggregation. HandleNode rewrites the argument first and then hands the
 * resulting node to vf.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Sum(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("SUM");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        // vf may replace this node too, so the caller gets whatever vf returns, which is not
        // necessarily a Sum.
        return vf(changed
            ? new Sum(Argument)
            : this);
    }
}
