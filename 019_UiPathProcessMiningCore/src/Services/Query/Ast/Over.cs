/*
 * Models a window function call: an expression followed by OVER with optional PARTITION BY and
 * ORDER BY parts. Nodes are visited the same way here: the children first, then the visitor gets
 * either this node or a copy that holds the changed children.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record OverPartitionBy(IReadOnlyCollection<IExpression> Partition) : Node
{
    /// <summary>
    /// Wraps a single expression in a one-item partition list.
    /// </summary>
    public OverPartitionBy(IExpression partition) : this([partition])
    {
    }

    public override sealed SqlFragment ToSql() => $"PARTITION BY {SqlFragment.Join(", ", Partition)}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changedPartition = Partition.Select(x => (IExpression)x.HandleNode(vf)).ToList();
        var changed = !changedPartition.SequenceEqual(Partition);
        return vf(changed ? new OverPartitionBy(changedPartition) : this);
    }
}

public record Over(IExpression RowsetExpression,
                   OverPartitionBy? PartitionBy = null,
                   IOrderByNode? OrderBy = null) : Node, IExpression
{
    public override sealed SqlFragment ToSql() => $"{RowsetExpression} OVER({PartitionBy} {OrderBy})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changedRowsetExpression = RowsetExpression is null ? null : (IExpression)RowsetExpression.HandleNode(vf);
        var changedPartitionBy = PartitionBy is null ? null : (OverPartitionBy)PartitionBy.HandleNode(vf);
        var changedOrderBy = OrderBy is null ? null : (IOrderByNode)OrderBy.HandleNode(vf);
        // The partition is compared by record value equality, but the rowset expression and the
        // order are compared by reference. So only a partition that is new but equal leaves this
        // node unchanged.
        var changed = !ReferenceEquals(changedRowsetExpression, RowsetExpression)
                      || changedPartitionBy != PartitionBy
                      || !ReferenceEquals(changedOrderBy, OrderBy);
        return vf(changed ? new Over(changedRowsetExpression!, changedPartitionBy, changedOrderBy) : this);
    }
}
