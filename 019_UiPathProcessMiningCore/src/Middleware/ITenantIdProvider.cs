/*
 * Returns a TenantId through a single GetTenantId call.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public interface ITenantIdProvider
{
    TenantId GetTenantId();
}
