/*
 * Turns queried rows into column lists for a process insights request, starting from the builder's
 * fixed output columns. A mapped key missing from those columns gets a new list instead of
 * failing. Values in the metric id column are themselves passed through Utilities.ResultKey before
 * they are stored, so they come out in the same form as the result keys.
 */
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public class ProcessInsightsDataRecordsToResponseFormatter : IRecordsToResponseFormatter
{
    public IDictionary<string, List<object?>> Format(DataRequestBase request,
        IEnumerable<IDictionary<string, object?>> queriedData)
    {
        var accumulator = ProcessInsightsDataQueryBuilder.OutputColumns.ToDictionary(k
            => k.Value, _ => new List<object?>());

        var dataRows = queriedData.Aggregate(accumulator,
            (accumulator, row) =>
            {
                foreach (var (key, value) in row)
                {
                    var resId = Utilities.ResultKey(key);

                    if (resId is not null)
                    {
                        if (!accumulator.TryGetValue(resId, out var rows))
                        {
                            rows = [];
                            accumulator[resId] = rows;
                        }

                        // The raw key is compared, not resId; a value that is not a string reaches
                        // ResultKey as null through the as cast.
                        if (key == ProcessInsightsDataQueryBuilder.MetricIdOutputFieldName.Value)
                        {
                            var mappedValue = Utilities.ResultKey(value as string);
                            rows.Add(mappedValue);
                            continue;
                        }

                        rows.Add(value);
                    }
                }

                return accumulator;
            }
        );

        return dataRows;
    }
}
