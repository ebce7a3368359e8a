/*
 * Models one SELECT statement whose optional clauses are child nodes, rendered in a fixed order
 * into a SqlFragment. HandleNode visits every present child bottom-up and rebuilds the clause only
 * if some child changed. It then passes the resulting node to the visitor, so the visitor sees
 * children before their parent.
 */
using System.Linq.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record SelectClause : Node, IQuery, ISelect
{
    public SelectClause(
        Distinct? distinct = null,
        IReadOnlyCollection<IColumn>? columns = null,
        From? from = null,
        Where? @where = null,
        IGroupBy? groupBy = null,
        With? @with = null,
        IOrderByNode? orderBy = null,
        Limit? limit = null)
    {
        Distinct = distinct;
        // A null column list becomes an empty list, which ToSql then rejects.
        Columns = columns ?? new List<IColumn>();
        From = from;
        Where = @where;
        GroupBy = groupBy;
        With = @with;
        OrderBy = orderBy;
        Limit = limit;
    }

    public Distinct? Distinct { get; init; }

    public IReadOnlyCollection<IColumn> Columns { get; init; } = new List<IColumn>();

    public From? From { get; init; }

    public Where? Where { get; init; }

    public IGroupBy? GroupBy { get; init; }

    public With? With { get; init; }

    public IOrderByNode? OrderBy { get; init; }

    public Limit? Limit { get; init; }

    public sealed override SqlFragment ToSql()
    {
        // A SELECT with no columns cannot be rendered, so this throws rather than emitting an
        // empty column list.
        if (Columns.Count == 0)
            throw new InvalidOperationException("SELECT does not have any columns");

        // With renders before SELECT even though HandleNode visits it after GroupBy. Blank lines
        // and indentation in this raw string are collapsed later by SqlFragment.Sql.
        return new($"""
                {With}
                SELECT {Distinct}
                    {SqlFragment.Join(",\n", Columns)}
                {From}
                {Where}
                {GroupBy}
                {OrderBy}
                {Limit}
            """);
    }

    public override INode HandleNode(Func<INode, INode> visitor)
    {
        var modified = false;

        var distinct = Distinct;
        if (Distinct is not null)
        {
            distinct = (Distinct)Distinct.HandleNode(visitor);
            // The record operator compares by value, so a visitor that returns an equal copy
            // counts as unchanged.
            modified = modified || distinct != Distinct;
        }

        var columns = Columns.Select(x => (IColumn)x.HandleNode(visitor)).ToList();
        // SequenceEqual compares element by element using each column's Equals, so both order and
        // count matter.
        modified = modified || !columns.SequenceEqual(Columns);

        var from = From;
        if (From is not null)
        {
            from = (From)From.HandleNode(visitor);
            modified = modified || from != From;
        }

        var where = Where;
        if (Where is not null)
        {
            where = (Where)Where.HandleNode(visitor);
            modified = modified || where != Where;
        }

        var groupBy = GroupBy;
        if (GroupBy is not null)
        {
            groupBy = (IGroupBy)GroupBy.HandleNode(visitor);
            // GroupBy and OrderBy are interface-typed, so changes are detected by reference and
            // any new instance counts as modified.
            modified = modified || !ReferenceEquals(groupBy, GroupBy);
        }

        var with = With;
        if (With is not null)
        {
            with = (With)With.HandleNode(visitor);
            modified = modified || with != With;
        }

        var orderBy = OrderBy;
        if (OrderBy is not null)
        {
            orderBy = (IOrderByNode)OrderBy.HandleNode(visitor);
            modified = modified || !ReferenceEquals(orderBy, OrderBy);
        }

        var limit = Limit;
        if (Limit is not null)
        {
            limit = (Limit)Limit.HandleNode(visitor);
            modified = modified || limit != Limit;
        }

        return visitor(modified
            ? new SelectClause(distinct, columns, from, where, groupBy, with, orderBy, limit)
            : this);
    }
}
