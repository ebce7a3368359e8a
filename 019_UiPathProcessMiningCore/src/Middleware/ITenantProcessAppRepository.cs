/*
 * Looks up, asynchronously, the TenantId for a given app id or stage id.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public interface ITenantProcessAppRepository
{
    Task<TenantId> GetTenantIdByAppId(AppId appId, CancellationToken cancellationToken);

    Task<TenantId> GetTenantIdByStageId(StageId stageId, CancellationToken cancellationToken);
}
