/*
 * Wraps a select as a parenthesised subquery expression; traversal visits the inner select first,
 * then hands either the original or a rebuilt node to the visitor.
 */
using System.Linq.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record InlineSubQuery(ISelect Select) : Node, IExpression, IGroupByExpression, ISequenceExpression
{
    public sealed override SqlFragment ToSql() => new($@"({Select})");

    public override INode HandleNode(Func<INode, INode> visitor)
    {
        var modified = false;

        var select = Select;
        if (Select is not null)
        {
            select = (ISelect)Select.HandleNode(visitor);
            // Both operands are ISelect, so this is a reference comparison.
            modified = modified || select != Select;
        }

        return visitor(modified ? new InlineSubQuery(select) : this);
    }
}
