/*
 * Declares tenant storage on top of the generic add and global find-by-id contracts: lookups by
 * id, status and organization, updates to name, status and other values, delete handling, and a
 * lock acquisition that returns the tenant.
 */
using UiPath.PlatformServices;
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories;

namespace UiPath.ProcessMining.Core.Repositories.Tenants;
public interface ITenantRepository : IEntityRepositoryAdd<Tenant, TenantId>, IEntityRepositoryFindByIdGlobal<Tenant, TenantId>
{
    Tenant? FindById(TenantId entityId);
    Task<Tenant?> GetByIdAsync(TenantId entityId, CancellationToken cancellationToken);
    Task<TenantStatus?> GetStatusAsync(TenantId entityId, CancellationToken cancellationToken);
    Task<IEnumerable<TenantStatusChangeDto>> GetWithStatusAsync(TenantStatus status, CancellationToken cancellationToken);
    Task UpdateNameAsync(TenantId entityId, string newTenantName, CancellationToken cancellationToken);
    Task<int> UpdateStatusAsync(TenantId entityId, TenantStatus newStatus, CancellationToken cancellationToken);
    Task UpdateAsync(TenantId entityId, Tenant newValues, CancellationToken cancellationToken);
    Task DeleteCallbackAsync(TenantId entityId, CancellationToken cancellationToken);
    Task UpdateDeleteStatusAsync(TenantId entityId, string callBackUrl, bool isHardDelete, CancellationToken cancellationToken);
    Task DeleteAsync(TenantId entityId, CancellationToken cancellationToken);
    /// <summary>
    /// Ids come back as a HashSet, so the result holds no duplicates and supports direct membership
    /// tests.
    /// </summary>
    Task<HashSet<TenantId>> GetAllTenantIds(CancellationToken cancellationToken);
    Task<HashSet<TenantId>> GetAllTenantIdsFromOrg(OrganizationId organizationId, CancellationToken cancellationToken);
    /// <summary>
    /// Returns the tenant paired with its Organization as a named tuple, so callers get both from
    /// one tenant id.
    /// </summary>
    Task<(Tenant AugumentedTenant, Organization Organization)> GetOrganizationAndTenantFromIdAsync(TenantId tenantId, CancellationToken cancellationToken);
    Task<Tenant> AcquireTenantLockAsync(TenantId tenantId, CancellationToken cancellationToken);
}
