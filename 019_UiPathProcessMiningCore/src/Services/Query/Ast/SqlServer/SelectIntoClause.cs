/*
 * A SQL Server SELECT ... INTO statement node that writes a query's result into a named table.
 * FromSelect copies every part of an existing SelectClause and adds the destination. ToSql writes
 * the clauses in T-SQL order, with WITH first and INTO between the column list and FROM.
 * HandleNode visits each child, rebuilds the record only when something changed, and then hands
 * the result to the visitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer
{
    /// <summary>
    /// Only the first three parameters have no defaults, and HandleNode skips any optional clause
    /// that is null.
    /// </summary>
    public record SelectIntoClause(
        Distinct Distinct,
        IReadOnlyCollection<IColumn> Columns,
        ITableName Destination,
        From From = null,
        Where Where = null,
        IGroupBy GroupBy = null,
        With With = null,
        IOrderByNode OrderBy = null,
        Limit Limit = null) : Node, IQuery, ICteCapable, IStatement
    {
        public sealed override SqlFragment ToSql() => new SqlFragment($"""

                {With}
                SELECT {Distinct}
                    {SqlFragment.Join(",\n", Columns)}
                INTO {Destination}
                {From}
                {Where}
                {GroupBy}
                {OrderBy}
                {Limit}
            """);

        public static SelectIntoClause FromSelect(ITableName tableName, SelectClause selectClause) =>
            new SelectIntoClause(selectClause.Distinct, selectClause.Columns, tableName, selectClause.From
                , selectClause.Where, selectClause.GroupBy, selectClause.With, selectClause.OrderBy, selectClause.Limit);

        public override INode HandleNode(Func<INode, INode> vf)
        {
            var changed = false;

            var distinct = Distinct;
            if (Distinct is not null)
            {
                distinct = (Distinct)Distinct.HandleNode(vf);
                changed = changed || distinct != Distinct;
            }

            // Columns has no null check, unlike the other parts. Each column is visited into a new
            // list, and SequenceEqual uses default equality, so equal column records do not count
            // as a change.
            var columns = Columns.Select(column => (IColumn)column.HandleNode(vf)).ToList();
            changed = changed || !columns.SequenceEqual(Columns);

            var destination = Destination;
            if (Destination != null)
            {
                destination = (ITableName)Destination.HandleNode(vf);
                // Children typed by interface are compared by reference, while those typed by
                // record use ==, which is value equality.
                changed = changed || !ReferenceEquals(destination, Destination);
            }

            var from = From;
            if (From is not null)
            {
                from = (From)From.HandleNode(vf);
                changed = changed || from != From;
            }

            var where = Where;
            if (Where is not null)
            {
                where = (Where)Where.HandleNode(vf);
                changed = changed || where != Where;
            }

            var groupBy = GroupBy;
            if (GroupBy != null)
            {
                groupBy = (IGroupBy)GroupBy.HandleNode(vf);
                changed = changed || !ReferenceEquals(groupBy, GroupBy);
            }

            var with = With;
            if (With is not null)
            {
                with = (With)With.HandleNode(vf);
                changed = changed || with != With;
            }

            var orderBy = OrderBy;
            if (OrderBy != null)
            {
                orderBy = (IOrderByNode)OrderBy.HandleNode(vf);
                changed = changed || !ReferenceEquals(orderBy, OrderBy);
            }

            var limit = Limit;
            if (Limit is not null)
            {
                limit = (Limit)Limit.HandleNode(vf);
                changed = changed || limit != Limit;
            }

            // Returning this when nothing changed keeps untouched subtrees the same by reference,
            // and the parent's ReferenceEquals checks rely on that.
            return vf(changed
                ? new SelectIntoClause(distinct, columns, destination, from, where, groupBy, with, orderBy, limit)
                : this);
        }
    }
}
