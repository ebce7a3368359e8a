/*
 * Models SQL SUBSTRING over a string, a start and a length expression as an immutable node that
 * renders to SQL and supports bottom-up rewriting of its three operands.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Substring(IExpression StringExpression, IExpression Start, IExpression Length) :
    Node, IFunction, IExpression, IGroupByExpression
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql()
    {
        return new SqlFragment($"SUBSTRING({StringExpression}, {Start}, {Length})");
    }

    /// <summary>
    /// Operands are visited in the order string, start, length, and unchanged ones keep their
    /// references, so if only Start is replaced, the new Substring shares the original
    /// StringExpression and Length.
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

        var start = Start;
        if (Start != null)
        {
            start = (IExpression?)Start.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(start, Start));
        }

        var length = Length;
        if (Length != null)
        {
            length = (IExpression?)Length.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(length, Length));
        }

        // vf runs last, and it receives this same node when nothing changed.
        return vf(anyChange
            ? new Substring(stringExpression, start, length)
            : this
        );
    }
}
