/*
 * Declares the query operations run against an application model: metric data,
 * aggregate-and-total, details, animation heatmap, RCA and process insights. Each method takes the
 * AppModel first and the CancellationToken last, with a typed request between them. All but the
 * heatmap query also take a row limit.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Query;

public interface IQueryService
{
    /// <summary>
    /// This method is also used from the composite resource and should execute all the queries needed to solve the request from the composite resource.
    /// </summary>
    Task<IDictionary<string, MetricResponseEntryDto>> ExecuteDataQueryAsync(
        AppModel applicationModel,
        int limit,
        MetricDataRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// The limit here is an int? rather than an int, so callers may pass null instead of a number.
    /// </summary>
    Task<IDictionary<string, MetricResponseEntryDto>> ExecuteAggregateAndTotalAsync(
        AppModel applicationModel,
        int? limit,
        AggregateDataRequestDto request,
        CancellationToken cancellationToken);

    Task<DetailsDataResponseDto> ExecuteDetailsDataQueryAsync(
        AppModel applicationModel,
        int limit,
        DetailsDataRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// This is the only query in the interface with no limit parameter.
    /// </summary>
    Task<AnimationHeatmapDataResponseDto> ExecuteAnimationHeatmapDataQueryAsync(
        AppModel applicationModel,
        AnimationHeatmapDataRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// Results are keyed by string, and each key holds a list of untyped values, the same shape
    /// ExecuteProcessInsightsDataQueryAsync returns.
    /// </summary>
    Task<IDictionary<string, List<object>>> ExecuteRcaDataQueryAsync(
        AppModel applicationModel,
        int limit,
        RcaDataRequest request,
        CancellationToken cancellationToken);

    Task<IDictionary<string, List<object>>> ExecuteProcessInsightsDataQueryAsync(
        AppModel applicationModel,
        int limit,
        ProcessInsightsDataRequest request,
        CancellationToken cancellationToken);
}
