/*
 * Resolves the tenant for the current call from the HTTP request unless a tenant has been set
 * explicitly, in which case that value wins for the rest of this instance's life. GetTenantId
 * prefers the override, falls back to the request's tenant, and passes the result through the
 * inherited validation.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Common.Auth;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.Logger;

namespace UiPath.ProcessMining.Core.Middleware;

public class HttpContextTenantIdProvider : HttplessTenantIdProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IHttpContextAccessor _httpContextAccessor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ILogger<HttpContextTenantIdProvider> _logger;

    private TenantId? _overriddenTenantId = null;

    public HttpContextTenantIdProvider(
        IHttpContextAccessor httpContextAccessor,
        ITenantProcessAppRepository repository,
        ILogger<HttpContextTenantIdProvider> logger) : base(repository, logger)
    {
        _httpContextAccessor = httpContextAccessor;
        _logger = logger;
    }

    /// <summary>
    /// Throws when no HTTP context exists, such as outside a request, so it is only reached when no
    /// override is set.
    /// </summary>
    private TenantId HttpTenantId =>
        (_httpContextAccessor.HttpContext ?? throw new InvalidOperationException("http context is not available"))
        .GetTenantId();

    public override TenantId GetTenantId()
    {
        var tenantId = _overriddenTenantId ?? HttpTenantId;
        ValidateTenantId(tenantId);
        return tenantId;
    }

    public override void SetTenantId(TenantId tenantId)
    {
        var headerTenantId = SafeHeaderTenantId();

        // The check is skipped when either side is Empty, so requests without a tenant, or setting
        // Empty, never log; a real mismatch is only logged, and the override is stored anyway.
        if (headerTenantId != TenantId.Empty && tenantId != TenantId.Empty &&
            headerTenantId != tenantId)
        {
            _logger.TenantAndAppTenantMismatch(tenantId, headerTenantId);
        }

        _overriddenTenantId = tenantId;
    }

    /// <summary>
    /// Unlike HttpTenantId, this never throws: a missing context or request tenant both yield
    /// Empty.
    /// </summary>
    private TenantId SafeHeaderTenantId()
    {
        if (_httpContextAccessor.HttpContext is not null)
        {
            return _httpContextAccessor.HttpContext.GetTenantId(TenantId.Empty);
        }

        return TenantId.Empty;
    }
}
