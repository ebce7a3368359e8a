/*
 * Sets the current tenant, either from an app or a stage (awaited, returning the TenantId it
 * chose) or directly through SetTenantId.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public interface ITenantOverride
{
    Task<TenantId> UseApplicationTenantAsCurrentTenantAsync(AppId appId, CancellationToken cancellationToken);

    Task<TenantId> UseStageTenantAsCurrentTenantAsync(StageId stageId, CancellationToken cancellationToken);

    void SetTenantId(TenantId tenantId);
}
