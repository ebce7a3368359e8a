/*
 * A case-insensitive LIKE test for SQL Server that puts the SQL_Latin1_General_CP1_CI_AS collation
 * on the pattern, with an explicit escape constant. HandleNode rewrites each non-null child with
 * the visitor and rebuilds the node only when a child comes back as a different instance.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer
{
    public record ContainsOperatorCaseInsensitiveSql(IExpression Operand, IConstant Pattern, IConstant EscapeCharacter) : Node, IBooleanExpression
    {
        public sealed override SqlFragment ToSql() => new SqlFragment($"{Operand} LIKE {Pattern} COLLATE SQL_Latin1_General_CP1_CI_AS ESCAPE {EscapeCharacter}");

        public override INode HandleNode(Func<INode, INode> vf)
        {
            var changed = false;

            var operand = Operand;
            if (Operand != null)
            {
                operand = (IExpression)Operand.HandleNode(vf);
                // This is a reference check, so a visitor that returns an equal but new node still
                // counts as a change.
                changed = changed || !ReferenceEquals(operand, Operand);
            }

            var pattern = Pattern;
            if (Pattern != null)
            {
                pattern = (IConstant)Pattern.HandleNode(vf);
                changed = changed || !ReferenceEquals(pattern, Pattern);
            }

            var escapeCharacter = EscapeCharacter;
            if (EscapeCharacter != null)
            {
                escapeCharacter = (IConstant)EscapeCharacter.HandleNode(vf);
                changed = changed || !ReferenceEquals(escapeCharacter, EscapeCharacter);
            }

            // The parent reaches the visitor after its children, which makes the traversal
            // post-order.
            return vf(changed ? new ContainsOperatorCaseInsensitiveSql(operand, pattern, escapeCharacter) : this);
        }
    }
}
