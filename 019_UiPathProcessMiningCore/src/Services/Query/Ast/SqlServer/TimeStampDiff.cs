/*
 * Models SQL Server's DATEDIFF_BIG between two timestamps in a given unit, flagged as
 * non-aggregate; rewriting visits the unit and both arguments in order and copies the node if any
 * returns a new reference.
 */
using System;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record TimeStampDiff(ITimeStampDiffUnit Unit, IExpression Argument1, IExpression Argument2) : Node, IFunction, IExpression
{
    public bool IsAggregation => false;

    /// <summary>
    /// DATEDIFF_BIG counts unit boundaries crossed from Argument1 to Argument2 as a bigint, so it
    /// is negative when Argument2 is earlier.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"DATEDIFF_BIG({Unit}, {Argument1}, {Argument2})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var hasChanged = false;

        var unit = Unit;
        if (Unit is not null)
        {
            unit = (ITimeStampDiffUnit)Unit.HandleNode(vf);
            hasChanged = hasChanged || unit != Unit;
        }

        var arg1 = Argument1;
        if (Argument1 is not null)
        {
            arg1 = (IExpression)Argument1.HandleNode(vf);
            hasChanged = hasChanged || arg1 != Argument1;
        }

        var arg2 = Argument2;
        if (Argument2 is not null)
        {
            arg2 = (IExpression)Argument2.HandleNode(vf);
            hasChanged = hasChanged || arg2 != Argument2;
        }

        return vf(hasChanged ? new TimeStampDiff(unit, arg1, arg2) : this);
    }
}
