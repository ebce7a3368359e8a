/*
 * Represents the AVG aggregation in the query tree. IsAggregation is true, and HandleNode rebuilds
 * the node bottom-up from its rewritten argument.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;
public record Avg(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("AVG");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        // vf runs only after the child is handled, giving a post-order walk. For an Avg over an
        // Abs, vf receives the Abs before the Avg.
        return vf(changed
            ? new Avg(Argument)
            : this);
    }
}
