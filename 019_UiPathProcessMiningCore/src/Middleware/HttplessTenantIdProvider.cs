/*
 * Holds the current tenant id in an instance field, and it is never taken from a request. The id
 * is set either directly or by looking up the tenant that owns an app or stage in the repository.
 * GetTenantId throws until SetTenantId or one of the Use…Async methods has run on the same
 * instance, so one of them must be called first.
 */
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Middleware;

public class HttplessTenantIdProvider : ITenantIdProvider, ITenantOverride
{
    private readonly ITenantProcessAppRepository _repository;

    private readonly ILogger<HttplessTenantIdProvider> _logger;

    private TenantId? _overriddenTenantId;

    public HttplessTenantIdProvider(ITenantProcessAppRepository repository, ILogger<HttplessTenantIdProvider> logger)
    {
        _repository = repository;
        _logger = logger;
    }

    public virtual TenantId GetTenantId()
    {
        var tenantId = _overriddenTenantId;
        // A null or empty id logs a severity-3 alert. A null id then throws, but an empty id that
        // was set explicitly is still returned.
        ValidateTenantId(tenantId);

        return tenantId ?? throw new InvalidOperationException("Tenant id has not been set.");
    }

    public virtual void SetTenantId(TenantId tenantId)
    {
        _overriddenTenantId = tenantId;
    }

    public async Task<TenantId> UseApplicationTenantAsCurrentTenantAsync(AppId appId, CancellationToken cancellationToken)
    {
        var tenantId = await _repository.GetTenantIdByAppId(appId, cancellationToken);

        // The repository reports an unknown app as TenantId.Empty. The current tenant changes only
        // after the lookup succeeds, so a failed lookup leaves the previous tenant in place.
        if (tenantId == TenantId.Empty)
            throw new AppNotFoundException(appId);

        SetTenantId(tenantId);

        return tenantId;
    }

    public async Task<TenantId> UseStageTenantAsCurrentTenantAsync(StageId stageId, CancellationToken cancellationToken)
    {
        var tenantId = await _repository.GetTenantIdByStageId(stageId, cancellationToken);

        // As with apps, an unknown stage throws and leaves the current tenant unchanged.
        if (tenantId == TenantId.Empty)
            throw new StageNotFoundException(stageId);

        SetTenantId(tenantId);

        return tenantId;
    }

    protected void ValidateTenantId(TenantId? tenantId)
    {
        if (tenantId is null || tenantId == TenantId.Empty)
            Severity3AlertLoggerMessages.MissingTenantId(_logger);
    }
}
