/*
 * Models SQL Server's PERCENTILE_CONT; with the empty OVER() window every row gets the same
 * interpolated percentile of Field, computed over the whole result.
 */
using System;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record PercentileCont(IExpression PercentileValue, IExpression Field) : Node, IExpression
{
    public sealed override SqlFragment ToSql() =>
        $"PERCENTILE_CONT({PercentileValue}) WITHIN GROUP (ORDER BY {Field}) OVER()";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var hasChanged = false;

        var data = PercentileValue;
        if (PercentileValue is not null)
        {
            // The visitor must return an expression here or the cast throws; a different reference
            // marks the node as changed.
            data = (IExpression)PercentileValue.HandleNode(vf);
            hasChanged = hasChanged || data != PercentileValue;
        }

        var size = Field;
        if (Field is not null)
        {
            size = (IExpression)Field.HandleNode(vf);
            hasChanged = hasChanged || size != Field;
        }

        return vf(hasChanged ? new PercentileCont(data, size) : this);
    }
}
