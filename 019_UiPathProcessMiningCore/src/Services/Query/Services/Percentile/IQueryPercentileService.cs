/*
 * Computes a percentile response for an app from a percentile request, asynchronously.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Percentile;

public interface IQueryPercentileService
{
    Task<QueryPercentileResponse> GetPercentileAsync(AppModel app, QueryPercentileRequest request, CancellationToken cancellationToken);
}
