/*
 * Builds the ORDER BY part of a query tree from three nodes: a sort direction, a column paired
 * with a direction, and the clause that joins its columns with commas. Each HandleNode visits the
 * children first. It then passes either itself or a rebuilt copy to the visitor, so the visitor
 * sees nodes bottom-up.
 */
using System.Collections.Immutable;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record SortOrderNode(SortOrder SortOrder) : Node
{
    public static implicit operator SortOrderNode(SortOrder order) => FromSortOrder(order);

    public static SortOrderNode FromSortOrder(SortOrder order) => new(order);

    public override sealed SqlFragment ToSql()
    {
        var fragment = SortOrder switch
        {
            SortOrder.Ascending => "ASC",
            SortOrder.Descending => "DESC",
            _ => throw new ArgumentOutOfRangeException(nameof(SortOrder), SortOrder, "Unknown sort order"),
        };
        return new(fragment);
    }

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);
}

public record SortColumn(IExpression Expression, SortOrderNode SortOrder) : Node
{
    public override sealed SqlFragment ToSql() => $"{Expression} {SortOrder}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changedExpression = Expression is null ? null : (IExpression)Expression.HandleNode(vf);
        var changedSortOrder = SortOrder is null ? null : (SortOrderNode)SortOrder.HandleNode(vf);
        // The direction is compared by record value equality, so a visitor that returns a new but
        // equal direction node counts as unchanged.
        var changed = !ReferenceEquals(changedExpression, Expression) || changedSortOrder != SortOrder;
        return vf(changed ? new SortColumn(changedExpression!, changedSortOrder!) : this);
    }
}

public record OrderBy(IReadOnlyCollection<SortColumn> SortColumns) : Node, IOrderByNode
{
    public OrderBy(IExpression expression, SortOrderNode sortOrder)
        : this(new List<SortColumn> { new(expression, sortOrder) })
    {
    }

    /// <summary>
    /// Ascending, as SQL sorts when no direction is given.
    /// </summary>
    public OrderBy(IExpression expression) : this(expression, SortOrder.Ascending)
    {
    }

    public override sealed SqlFragment ToSql() => $"ORDER BY {SqlFragment.Join(", ", SortColumns)}";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changedSortColumns = SortColumns.Select(x => (SortColumn)x.HandleNode(vf)).ToList();
        // SequenceEqual uses each column's record equality, so columns that were rebuilt but are
        // equal keep this instance.
        var changed = !changedSortColumns.SequenceEqual(SortColumns);
        return vf(changed ? new OrderBy(changedSortColumns) : this);
    }
}
