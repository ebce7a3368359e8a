/*
 * Builds each query request record from its DTO once the caller has resolved the filters. Field
 * ids are resolved through appModel.GetFieldChecked and sort specs through
 * SortSpecToSortExpression, so every field a request uses is looked up in the model before any
 * query is built. The requests differ only in the extra parts they resolve: metrics, columns, an
 * argument field or time fields.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Model.Queries;

// The halves of the data requests that turn a request DTO into the request, once its filters are
// resolved: each request takes its own static builder and formatter, the DTO's sort and flags,
// and its fields resolved through the app.

public partial record MetricDataRequest
{
    /// <summary>
    /// The null-record choice is passed to the constructor, not set in the initializer. Metrics are
    /// keyed by each aggregate's Id through ToDictionary, so two aggregates with the same Id throw
    /// ArgumentException. Binning and Stacks stay null when the DTO omits them, and are resolved
    /// through the same field lookup when it does not.
    /// </summary>
    public static MetricDataRequest FromDto(AggregateDataRequestDto req, AppModel appModel, FilterSpec filters) =>
        new(appModel, MetricDataQueryBuilder, MetricDataFormatter,
            req.ShowNonMatchingNullRecord ? NonMatchingNullRecord.Show : NonMatchingNullRecord.Hide)
        {
            Filters = filters,
            Sort = req.Sort.Select(s => SortSpecToSortExpression(s, appModel)).ToList(),
            IsProcessGraph = req.IsProcessGraph,
            IsConformance = req.IsConformance,
            Metrics = req.Aggregates.ToDictionary(m => m.Id, m => Metric.FromDto(m, appModel)),
            GroupBy = req.GroupBy.Select(appModel.GetFieldChecked).ToList(),
            Binning = req.Binning is null ? null : BinningSpec.FromDto(req.Binning, appModel.GetFieldChecked),
            Stacks = req.Stacks is null ? null : StacksSpec.FromDto(req.Stacks, appModel.GetFieldChecked),
        };
}

public partial record DetailsDataRequest
{
    /// <summary>
    /// Only the listed columns are resolved. The DTO's Pagination value goes into PaginationToken
    /// unchanged, so the request carries the caller's page position.
    /// </summary>
    public static DetailsDataRequest FromDto(DetailsDataRequestDto req, AppModel appModel, FilterSpec filters) =>
        new(appModel, DetailsDataQueryBuilder, DetailsDataFormatter)
        {
            Filters = filters,
            Sort = req.Sort.Select(s => SortSpecToSortExpression(s, appModel)).ToList(),
            IsProcessGraph = req.IsProcessGraph,
            IsConformance = req.IsConformance,
            Columns = req.Columns.Select(appModel.GetFieldChecked).ToList(),
            PaginationToken = req.Pagination,
        };
}

public partial record RcaDataRequest
{
    /// <summary>
    /// Unlike the other requests, this one takes a second FilterSpec, stored as SelectedSet, and
    /// resolves req.Argument into the field that the constructor receives. A missing argument field
    /// fails before the initializer runs.
    /// </summary>
    public static RcaDataRequest FromDto(RcaDataRequestDto req, AppModel appModel, FilterSpec filters, FilterSpec selectedSet) =>
        new(appModel, RcaDataQueryBuilder, RcaDataFormatter, appModel.GetFieldChecked(req.Argument))
        {
            Filters = filters,
            Sort = req.Sort.Select(s => SortSpecToSortExpression(s, appModel)).ToList(),
            IsProcessGraph = req.IsProcessGraph,
            IsConformance = req.IsConformance,
            GroupBy = req.GroupBy.Select(appModel.GetFieldChecked).ToList(),
            SelectedSet = selectedSet,
        };
}

public partial record AnimationHeatmapDataRequest
{
    /// <summary>A request without a start time field takes its end time as the start.</summary>
    public static AnimationHeatmapDataRequest FromDto(AnimationHeatmapDataRequestDto req, AppModel appModel, FilterSpec filters) =>
        new(appModel, AnimationHeatmapDataQueryBuilder, AnimationHeatmapDataFormatter)
        {
            Filters = filters,
            Sort = req.Sort.Select(s => SortSpecToSortExpression(s, appModel)).ToList(),
            IsProcessGraph = req.IsProcessGraph,
            IsConformance = req.IsConformance,
            GroupBy = req.GroupBy.Select(appModel.GetFieldChecked).ToList(),
            IntervalSplitPoints = req.IntervalSplitPoints,
            CountField = appModel.GetFieldChecked(req.CountField),
            StartTimeField = appModel.GetFieldChecked(req.StartTimeField ?? req.EndTimeField),
            EndTimeField = appModel.GetFieldChecked(req.EndTimeField),
        };
}
