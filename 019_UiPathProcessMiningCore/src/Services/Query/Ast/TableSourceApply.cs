/*
 * Models a table source combined with another through an APPLY operator, rendering as left source,
 * keyword, APPLY, right source, and supports bottom-up rewriting of both sources.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record TableSourceApply(ITableSource Lhs, ITableSource Rhs, ApplyType ApplyType)
    : Node, ITableSource
{
    public sealed override SqlFragment ToSql()
    {
        return new SqlFragment($@"{Lhs} {GetApplyTypeFragment(ApplyType)} APPLY {Rhs}");
    }

    /// <summary>
    /// Only CrossApply is mapped, to CROSS; any other ApplyType throws ArgumentOutOfRangeException
    /// when ToSql runs.
    /// </summary>
    private static SqlFragment GetApplyTypeFragment(ApplyType applyType)
    {
        var t = applyType switch
        {
            ApplyType.CrossApply => "CROSS",
            _ => throw new ArgumentOutOfRangeException(nameof(applyType), applyType, "Unknown apply type")
        };
        return new SqlFragment(t);
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        bool anyChange = false;
        var lhs = Lhs;
        if (Lhs != null)
        {
            lhs = (ITableSource?)Lhs.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(lhs, Lhs));
        }

        var rhs = Rhs;
        if (Rhs != null)
        {
            rhs = (ITableSource?)Rhs.HandleNode(vf);
            anyChange = anyChange || (!ReferenceEquals(rhs, Rhs));
        }

        // ApplyType is a plain value rather than a node, so it does not go through HandleNode and
        // is copied unchanged.
        var applyType = this.ApplyType;
        return vf(anyChange
            ? new TableSourceApply(lhs, rhs, applyType)
            : this
        );
    }
}
