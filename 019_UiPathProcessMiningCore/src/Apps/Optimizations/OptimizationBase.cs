/*
 * Gives no-op defaults that return the aggregate or table set unchanged, so a subclass overrides
 * only the step it rewrites.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

namespace UiPath.ProcessMining.Core.Apps.Optimizations
{


    public class OptimizationBase
    {
        public virtual Aggregate OptimizeAggregate(AppModel app, Aggregate aggregate, MetricDataRequest request) => aggregate;
        public virtual ISet<Table> OptimizeTables(ISet<Table> tables, ISet<Table> tablesBeforeOptimizations) => tables;

    }
}
