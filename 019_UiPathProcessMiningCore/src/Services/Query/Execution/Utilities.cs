/*
 * Reshapes query results for callers: ResultKey maps internal column keys to result names, and
 * CollapseBinningColumn folds per-bin rows into one row per group with an array per metric.
 */
using System.Globalization;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public static class Utilities
{
    /// <summary>
    /// The first matching case wins. Field or metric prefixes are stripped, a reserved key ending
    /// in the bin column name becomes that name, a no-result key gives null, and any other key is
    /// returned unchanged.
    /// </summary>
    public static string ResultKey(string queryKey) =>
        queryKey switch
        {
            { } when queryKey.StartsWith(IField.IdPrefix, StringComparison.Ordinal) => queryKey[IField.IdPrefix.Length..],
            { } when queryKey.StartsWith(Metric.IdPrefix, StringComparison.Ordinal) => queryKey[Metric.IdPrefix.Length..],
            { } when queryKey.StartsWith(QueryConstants.ReservedPrefix, StringComparison.Ordinal) && queryKey.EndsWith(QueryConstants.BinColumnName, StringComparison.Ordinal) => QueryConstants.BinColumnName,
            { } when queryKey.StartsWith(QueryConstants.NoResultPrefix, StringComparison.Ordinal) => null,
            _ => queryKey
        };

    public static IEnumerable<IDictionary<string, object>> CollapseBinningColumn(IEnumerable<IDictionary<string, object>> data, int bins, ColumnKinds columnKinds)
    {
        _ = columnKinds.BinningColumn ?? throw new InvalidOperationException("Binning column must be set.");
        // Rows with equal group-by values form one output row. Each metric gets an array of length
        // bins, filled at the index read from the binning column: bins = 3 with rows (0, 5) and
        // (2, 7) gives [5, null, 7]. A repeated bin overwrites, and an index outside 0..bins-1
        // throws.
        var collapsed = data
            .GroupBy(row => new GroupKey(row, columnKinds.GroupByColumns))
            .Select(g =>
            {
                var metricValues = columnKinds.MetricColumns
                    .Select(metric => (
                        metric,
                        values: g.Aggregate(new object[bins], (accumulator, row) =>
                        {
                            var binIndex = Convert.ToInt32(row[columnKinds.BinningColumn!], CultureInfo.InvariantCulture);
                            accumulator[binIndex] = row[metric];
                            return accumulator;
                        })))
                    .Select(x => (Key: x.metric, Value: (object)x.values));

                // Group-by values match across a group, so its first row supplies them.
                var groupByValues = columnKinds.GroupByColumns
                    .Select(groupBy => (Key: groupBy, Value: g.FirstOrDefault()?[groupBy]));

                return metricValues
                    .Union(groupByValues)
                    .ToDictionary(x => x.Key, x => x.Value);
            })
            .ToList();

        // With no rows, no group-by columns and at least one metric, one row of all-null arrays is
        // returned, so an ungrouped query still yields a row.
        return collapsed.Count == 0 && columnKinds.MetricColumns.Count > 0 && columnKinds.GroupByColumns.Count == 0
            ? [
                columnKinds.MetricColumns.ToDictionary(metric => metric, _ => (object)new object[bins])
            ]
            : collapsed;
    }
}
