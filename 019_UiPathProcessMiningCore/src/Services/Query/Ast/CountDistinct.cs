/*
 * Represents a COUNT(DISTINCT ...) aggregation. It implements IFunction directly instead of
 * deriving from UnaryFunction, and it renders its own SQL.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record CountDistinct(IExpression Argument) : Node, IFunction
{
    public bool IsAggregation => true;

    /// <summary>
    /// DISTINCT must sit inside the parentheses, so the whole call text is built here instead of
    /// from an operator name.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        new($"COUNT(DISTINCT {Argument})");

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
            ? new CountDistinct(Argument)
            : this);
    }
}
