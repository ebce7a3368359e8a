using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

/// <summary>A rewrite the query construction applies to aggregates or to the tables it joins.</summary>
public interface IOptimization
{
    Aggregate OptimizeAggregate(AppModel app, Aggregate aggregate, MetricDataRequest request);
    ISet<Table> OptimizeTables(ISet<Table> tables, ISet<Table> tablesBeforeOptimizations);
}
