using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public class OptimizationReplaceCountDistinctPrimaryKeyToForeignKey : OptimizationBase, IOptimization
{
    /// <summary>
    /// Turns a distinct count of a primary key into a distinct count of a field on the filtered
    /// table, so the query can skip joining the key's table.
    /// </summary>
    public override Aggregate OptimizeAggregate(AppModel app, Aggregate aggregate, MetricDataRequest request)
    {
        // the aggregate can be rewritten to avoid the CountDistinct if:
        // - the expression of the aggregate is a reference to a primary key
        // - there are no filters in the aggregate
        // - the filters of the request are all on a single table


        if (!aggregate.IsDuplicationInvariant())
            return aggregate;

        if (aggregate.Filters.Any())
            return aggregate;

        if (aggregate.Expression is not FieldReference { } fieldReferenceExpression
            || fieldReferenceExpression.Field is not IdField idField)
            return aggregate;

        // Only the tables that actually carry filters count; no-op activity filters are removed
        // first so they do not add tables.
        var filterTables = request
            .Filters
            .Filters
            .Select(filterSet => FilterSpec.RemoveNoOpPmtActivityNodesFilters(filterSet, app.Processes, request.GetOutputTables(CreateMinimalSpanningTree.Yes)))
            .SelectMany(filters => filters.Select(f => f.Table))
            .ToHashSet();


        // With zero or several filtered tables there is no single table to move the count onto.
        if (filterTables.Count != 1)
            return aggregate;

        var filtersTable = filterTables.Single();


        HashSet<Table> groupByTables = request.GroupBy.Select(f => f.Table).ToHashSet();

        // optimization should not add joins to optimization because of pseudo tables like sequence tables.
        if (groupByTables.Any(t => app.TableGraph.PathContainsUnscalableJoin(t, filterTables.Single())))
            return aggregate;


        // The case id maps to the transitions table's case id column only when the filtered table
        // is that process's transitions table.
        var process = app.Processes.FirstOrDefault(p => p.Transitions?.TransitionsTable == filtersTable);

        if (process is not null && idField.Id == process.Cases.CaseId.Id)
            return aggregate.CreateAggregateOfType(
                new FieldReference(fieldReferenceExpression.Id,
                    process.Transitions.CaseId));



        // A foreign key on the filter table referencing the id yields the same distinct values as
        // the id, given the filters are all on that table.
        var foreignKeyReferenceField = filtersTable.Fields.Values.FirstOrDefault(f => f is ReferenceField rf && rf.Reference.Equals(idField));

        // SELECT DISTINCT T.id from T
        if (foreignKeyReferenceField is not null)
        {
            return aggregate.CreateAggregateOfType(
                new FieldReference(fieldReferenceExpression.Id,
                    foreignKeyReferenceField));
        }


        return aggregate;
    }
}
