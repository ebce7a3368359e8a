using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Counts, per group and per interval of the timeline, the distinct values of the count field of
/// the rows that are active in the interval. The split points cut the timeline into one interval
/// more than there are points: interval 0 ends at the first point, interval n starts at the last.
/// A row is active from its start time (its end time when it has none) to its end time.
/// </summary>
public class AnimationHeatmapDataQueryBuilder : IDataQueryBuilder
{
    public static class Constants
    {
        public static readonly string IntervalNumberName = QueryConstants.ReservedName(IntervalNumber);
    }

    private const string IntervalNumber = "IntervalNumber";

    public SelectClause Build(AppModel appModel, int? limit, IList<QueryService.PaginationInfo> paginationInfo, DataRequestBase request)
    {
        var heatmap = (AnimationHeatmapDataRequest)request;
        var input = DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(appModel, request, request.IsProcessGraph, request.IsConformance);
        var start = input.MakeAvailable(heatmap.StartTimeField ?? heatmap.EndTimeField);
        var end = input.MakeAvailable(heatmap.EndTimeField);
        var count = input.MakeAvailable(heatmap.CountField);
        var groups = heatmap.GroupBy.Select(input.MakeAvailable).ToList();

        var intervals = new CteAlias(QueryConstants.ReservedName("HeatmapIntervals"));
        var points = heatmap.IntervalSplitPoints;
        var rows = Enumerable.Range(0, points.Count + 1).Select(n => (ISelect)new SelectClause(columns:
        [
            new ColumnExpression(new ConstantInteger(n), new ColumnAlias(IntervalNumber)),
            new ColumnExpression(n == 0 ? new ConstantNull() : new ParameterValue(points[n - 1], new DataTypeTimestamp()), new ColumnAlias("IntervalStart")),
            new ColumnExpression(n == points.Count ? new ConstantNull() : new ParameterValue(points[n], new DataTypeTimestamp()), new ColumnAlias("IntervalEnd")),
        ])).ToList();
        var intervalNumber = new CteColumnReference(intervals, IntervalNumber);
        var intervalStart = new CteColumnReference(intervals, "IntervalStart");
        var intervalEnd = new CteColumnReference(intervals, "IntervalEnd");
        var active = new AndNode([
            new OrNode([new IsNullOperator(intervalEnd), new BooleanOperatorLess(start, intervalEnd)]),
            new OrNode([new IsNullOperator(intervalStart), new BooleanOperatorGreaterEqual(end, intervalStart)]),
        ]);

        var heatmapQuery = new SubQuery("AnimationHeatmap", input, new SelectClause(
            from: new From(new TableSourceJoin(SubQuery.TableSourcePlaceholder, new InlineCommonTableExpression(intervals, new UnionList(rows)), JoinType.Inner, active)),
            groupBy: new GroupBy([.. groups, intervalNumber])));
        foreach (var field in heatmap.GroupBy)
            heatmapQuery.MakeAvailable(field);
        heatmapQuery.MakeAvailable(new EphemeralField(IntervalNumber, DataKind.Numeric), intervalNumber);
        heatmapQuery.MakeAvailable(new EphemeralField("count", DataKind.Numeric), new CountDistinct(count));
        return heatmapQuery.BuildSelectClause();
    }
}
