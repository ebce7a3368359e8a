/*
 * Models a SQL FROM clause over a single table source, visiting the source before the clause
 * itself.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record From(ITableSource TableSource) : Node
{
    public sealed override SqlFragment ToSql()
    {
        return new($"FROM {TableSource}");
    }

    public override INode HandleNode(Func<INode, INode> visit)
    {
        var changed = false;

        var tableSource = TableSource;
        if (TableSource != null)
        {
            // The cast requires visit to return a table source, and any other node type throws
            // InvalidCastException.
            tableSource = (ITableSource)TableSource.HandleNode(visit);
            changed = changed || !ReferenceEquals(tableSource, TableSource);
        }

        return visit(changed ? new From(tableSource) : this);
    }
}
