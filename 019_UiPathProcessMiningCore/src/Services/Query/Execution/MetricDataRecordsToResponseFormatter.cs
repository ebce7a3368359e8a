/*
 * Turns queried rows into column lists for a metric request. When binning is set, the rows first
 * pass through Utilities.CollapseBinningColumn. One list is then created per metric key and
 * group-by column id, plus the three stack columns when stacks are requested, and each row's
 * values are appended to the list that their mapped key names.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public class MetricDataRecordsToResponseFormatter : IRecordsToResponseFormatter
{
    public IDictionary<string, List<object?>> Format(DataRequestBase request,
        IEnumerable<IDictionary<string, object?>> queriedData)
    {
        var metricRequest = (MetricDataRequest)request;

        if (metricRequest.Binning is not null)
            queriedData = Utilities.CollapseBinningColumn(queriedData!, metricRequest.Binning.NumberOfBins,
                new ColumnKinds(metricRequest));

        var columnNames = metricRequest.Metrics.Select(agg => agg.Key)
            .Union(metricRequest.GroupBy.Select(s => s.Id.Value));

        // Union drops duplicates, so a metric key equal to a group-by id yields a single list;
        // without it ToDictionary would throw on the repeated key.
        var accumulator = columnNames
            .Union(metricRequest.Stacks switch
            {
                null => [],
                _ => [IField.StackField, IField.IsRestStack, IField.IsSubTotal]
            })
            .ToDictionary(k => k, _ => new List<object?>());

        var dataRows = queriedData.Aggregate(accumulator,
            (accumulator, row) =>
            {
                foreach (var (key, value) in row)
                {
                    var resId = Utilities.ResultKey(key);

                    if (resId is not null)
                        accumulator[resId].Add(value);
                }

                return accumulator;
            }
        );

        return dataRows;
    }
}
