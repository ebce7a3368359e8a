/*
 * Models SQL LEFT over a string and a length expression as an immutable node that renders to SQL
 * and is rewritten bottom-up.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Left(IExpression StringExpression, IExpression Length) :
    Node, IFunction, IExpression, IGroupByExpression
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql()
    {
        return new SqlFragment($"LEFT({StringExpression}, {Length})");
    }

    /// <summary>
    /// Each operand is rewritten first; a new Left is built only when an operand comes back as a
    /// different reference, and vf then runs on that result.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool anyChange = false;
        var stringExpression = StringExpression;
        if (StringExpression != null)
        {
            stringExpression = (IExpression?)StringExpression.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(stringExpression, StringExpression));
        }

        var length = Length;
        if (Length != null)
        {
            length = (IExpression?)Length.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(length, Length));
        }

        return vf(anyChange
            ? new Left(stringExpression, length)
            : this
        );
    }
}
