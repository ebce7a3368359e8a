/*
 * Derives, from a metric data request, the result-column aliases split into group-by columns,
 * metric columns and an optional binning column, each name taken from ISubQuery.Alias.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public record ColumnKinds(IReadOnlyCollection<string> GroupByColumns,
                          IReadOnlyCollection<string> MetricColumns,
                          string?                     BinningColumn)
{
    /// <summary>
    /// Each metric becomes an ephemeral field named Metric.IdPrefix plus its key, typed by its
    /// expression's data kind; the binning column uses the bin column name and stays null without
    /// binning.
    /// </summary>
    public ColumnKinds(MetricDataRequest request) : this(
        request.GroupBy.Select(ISubQuery.Alias).ToList(),
        request.Metrics.Keys.Select(metric =>
                                        ISubQuery.Alias(new EphemeralField(Metric.IdPrefix + metric,
                                                                               request.Metrics[metric].Expression.DataKind,
                                                                               null))).ToList(),
        request.Binning is not null
            ? ISubQuery.Alias(new EphemeralField(QueryConstants.BinColumnName, request.Binning.Field.DataKind))
            : null)
    {
    }
}
