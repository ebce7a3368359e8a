/*
 * Stores organizations and their licensing entitlements. Entitlement is aliased to the
 * Contracts.Licensing type so it does not clash with another name in scope. Organizations can be
 * added, read, deleted and have their entitlement list read or replaced.
 */
using Entitlement = UiPath.ProcessMining.Contracts.Licensing.Entitlement;
using UiPath.ProcessMining.Core.Entities;
using Organization = UiPath.ProcessMining.Core.Entities.Organization;

namespace UiPath.ProcessMining.Core.Repositories.Organizations;

public interface IOrganizationRepository
{
    Task AddAsync(Organization organization, CancellationToken cancellationToken);

    /// <summary>
    /// GetAsync and FindByIdAsync have the same signature and nullable result.
    /// </summary>
    Task<Organization?> GetAsync(OrganizationId organizationId, CancellationToken cancellationToken);

    Task<Organization?> FindByIdAsync(OrganizationId organizationId, CancellationToken cancellationToken);

    /// <summary>
    /// The list is nullable, so callers must handle a missing entitlement list.
    /// </summary>
    Task<List<Entitlement>?> GetEntitlementsAsync(OrganizationId organizationId, CancellationToken cancellationToken);
    
    /// <summary>
    /// The list passed in replaces the organization's stored entitlements.
    /// </summary>
    Task UpdateEntitlementsAsync(OrganizationId organizationId, List<Entitlement> entitlements, CancellationToken cancellationToken);

    Task DeleteAsync(OrganizationId organizationId, CancellationToken cancellationToken);
}
