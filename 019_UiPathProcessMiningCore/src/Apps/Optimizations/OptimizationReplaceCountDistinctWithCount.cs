using System.Linq;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public class OptimizationReplaceCountDistinctWithCount : OptimizationBase, IOptimization
{
    /// <summary>
    /// A distinct count of an id equals a plain count when its table is in the output and every
    /// output table joins simply to it.
    /// </summary>
    public override Aggregate OptimizeAggregate(AppModel app, Aggregate aggregate, MetricDataRequest request)
    {
        if (aggregate.Expression is not FieldReference { Field: { } field })
            return aggregate;
        // Output tables include those added to span the join tree, not only the group-by fields.
        var groupByTables = request.GetOutputTables(CreateMinimalSpanningTree.Yes);

        if (aggregate.Aggregation == AggregationFunction.CountDistinct
            && field is IdField idField
            && groupByTables.Contains(idField.Table)
            // UiPCNC-12500: Do not replace CountDistinct with Count,
            // in case the idField is making a join
            // or if the groupByTable joins are refering to a different table.
            // i.e 
            // avg throughput of programs, among company personnel (employee id) CountDistinct(program.program_id) is wrong to replace as count,
            // since different joins would act differently and the countDistinct is wrong.
            && groupByTables.Intersect(app.TableGraph.GetAvailableTablesForSimpleJoin(idField.Table)).Count() == groupByTables.Count
            )
        {
            return new CountAggregate(aggregate.Id, aggregate.Expression, aggregate.Filters);
        }

        return aggregate;
    }
}
