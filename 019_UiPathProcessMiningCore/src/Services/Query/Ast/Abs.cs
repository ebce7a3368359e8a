/*
 * Represents the non-aggregating absolute-value call in the query tree. It emits the ABS operator
 * and rebuilds itself from its argument during tree rewrites.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Abs(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => false;

    public override SqlFragment Operation() => new("ABS");

    /// <summary>
    /// Rewrites the argument first, then passes this instance or a new Abs to vf, so unchanged
    /// subtrees keep their identity.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool changed = false;
        IExpression Argument = this.Argument;
        if (this.Argument != null)
        {
            Argument = (IExpression)this.Argument.HandleNode(vf);
            changed = changed || !object.ReferenceEquals(Argument, this.Argument);
        }
        return vf(changed
            ? new Abs(Argument)
            : this);
    }
}
