/*
 * Models SQL Server's SCHEMA_NAME call on a schema id expression, flagged as a non-aggregate
 * function; rewriting visits the id and copies the node only when it comes back as a different
 * reference.
 */
using System;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record SchemaName(IExpression SchemaId) : Node, IFunction, IExpression
{
    public bool IsAggregation => false;

    public sealed override SqlFragment ToSql() => $"SCHEMA_NAME({SchemaId})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var hasChanged = false;

        var id = SchemaId;
        if (SchemaId is not null)
        {
            id = (IExpression)SchemaId.HandleNode(vf);
            hasChanged = hasChanged || id != SchemaId;
        }

        return vf(hasChanged ? new SchemaName(id) : this);
    }
}
