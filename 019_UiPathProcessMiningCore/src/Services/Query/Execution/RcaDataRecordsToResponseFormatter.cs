using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

/// <summary>
/// Collects the rows of a root cause analysis into one list per group-by field and per metric
/// name (RcaDataRequest.GetMetricName), the key Utilities.ResultKey reads from a metric column.
/// </summary>
public class RcaDataRecordsToResponseFormatter : IRecordsToResponseFormatter
{
    public IDictionary<string, List<object?>> Format(DataRequestBase request,
        IEnumerable<IDictionary<string, object?>> queriedData)
    {
        var rcaRequest = (RcaDataRequest)request;
        var accumulator = rcaRequest.GroupBy.Select(f => f.Id.Value)
            .Union(rcaRequest.Metrics.Keys)
            .ToDictionary(k => k, _ => new List<object?>());

        foreach (var row in queriedData)
        {
            foreach (var (key, value) in row)
            {
                var resId = Utilities.ResultKey(key);
                if (resId is not null && accumulator.TryGetValue(resId, out var column))
                    column.Add(value);
            }
        }

        return accumulator;
    }
}
