/*
 * Models a Snowflake bitwise AND, written as BITAND(lhs, rhs); rewriting visits both operands
 * first and copies the node only if either comes back as a different reference.
 */
using System;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Snowflake;

public record BitwiseAnd(IExpression Lhs, IExpression Rhs) : Node, IExpression
{
    public sealed override SqlFragment ToSql() => $"BITAND({Lhs}, {Rhs})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var hasChanged = false;

        var lhs = Lhs;
        if (Lhs is not null)
        {
            lhs = (IExpression)Lhs.HandleNode(vf);
            hasChanged = hasChanged || lhs != Lhs;
        }

        var rhs = Rhs;
        if (Rhs is not null)
        {
            rhs = (IExpression)Rhs.HandleNode(vf);
            hasChanged = hasChanged || rhs != Rhs;
        }

        // The visitor runs on this node last, after both operands.
        return vf(hasChanged ? new BitwiseAnd(lhs, rhs) : this);
    }
}
