/*
 * Turns queried rows into a column-oriented result for a details request: one list per requested
 * column id, filled row by row with each value whose key Utilities.ResultKey maps to a column.
 * Keys it maps to null are skipped.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public class DetailsDataRecordsToResponseFormatter : IRecordsToResponseFormatter
{
    public IDictionary<string, List<object?>> Format(DataRequestBase request,
        IEnumerable<IDictionary<string, object?>> queriedData)
    {
        var detailsDataRequest = (DetailsDataRequest)request;

        var accumulator =
            detailsDataRequest.Columns.Select(col => col.Id.Value).ToDictionary(k => k, _ => new List<object?>());

        var dataRows = queriedData.Aggregate(accumulator,
            (accumulator, row) =>
            {
                foreach (var (key, value) in row)
                {
                    var resId = Utilities.ResultKey(key);

                    // A mapped key must be one of the requested column ids, otherwise the
                    // dictionary indexer throws KeyNotFoundException.
                    if (resId is not null)
                        accumulator[resId].Add(value);
                }

                return accumulator;
            }
        );

        return dataRows;
    }
}
