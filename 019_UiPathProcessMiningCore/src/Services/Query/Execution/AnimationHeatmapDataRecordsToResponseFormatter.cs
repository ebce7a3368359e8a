/*
 * Reshapes row-shaped heatmap query results into a column-shaped response. Each group-by column,
 * the interval number and the count metric gets its own list, and rows fill those lists in order,
 * so position i in every list comes from the same row. The request must be an
 * AnimationHeatmapDataRequest, or the cast throws.
 */
using System;
using UiPath.ProcessMining.Core.Model.Queries;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

/*
 IDictionary<string, IEnumerable<object>> response = (for example)
 {
    ["Index"] = [1, 2, 3, 4, 5],
    ["Measure:Count"] = [13, 8, 0, 5, 0],
    ["Group:Activity"] = ["A", "A", "A", "B", "B"],
    ["Group:Dummy Slicer"] = ["abc", "def", "ghi", "jkl", "mno"],
}
*/
public class AnimationHeatmapDataRecordsToResponseFormatter : IRecordsToResponseFormatter
{
    public IDictionary<string, List<object>> Format(DataRequestBase request, IEnumerable<IDictionary<string, object>> queriedData)
    {
        AnimationHeatmapDataRequest animationHeatmapDataRequest = (AnimationHeatmapDataRequest)request;
        // The keys are seeded up front, so a column stays present as an empty list when no rows
        // come back; ToDictionary throws if a group id equals either fixed name.
        var initial = animationHeatmapDataRequest.GroupBy
            .Select(g => g.Id.Value)
            .Concat
            ([
                AnimationHeatmapDataQueryBuilder.Constants.IntervalNumberName,
                AnimationHeatmapDataRequest.GetHeatmapMetricName(HeatmapMetrics.Count)
            ])
            .ToDictionary(k => k, _ => new List<object>());
        var response = queriedData.Aggregate(
            initial,
            (accumulator, row) =>
            {
                foreach (var (column, value) in row)
                {
                    var key = Utilities.ResultKey(column);
                    // Columns that Utilities.ResultKey maps to null are left out of the response
                    // entirely.
                    if (key == null)
                    {
                        continue;
                    }
                    // A key that was not seeded above throws KeyNotFoundException rather than
                    // adding a new column.
                    accumulator[key].Add(value);
                }
                return accumulator;
            });
        return response;
    }
}
