/*
 * Stores and reads Organization records through the EF Core metadata context. AddAsync runs inside
 * a serializable transaction from the duration tracker and inserts only when no row with that Id
 * exists. DeleteAsync does nothing for an unknown Id. Entitlement reads and updates go through
 * FindByIdAsync, so an unknown organization raises NotFoundException, and each update is stamped
 * with the current UTC time from the injected TimeProvider.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.TransactionDurationTracker;
using NotFoundException = UiPath.ProcessMining.Core.Model.Exceptions.NotFoundException;
using UiPath.ProcessMining.Contracts.Licensing;

namespace UiPath.ProcessMining.Core.Repositories.Organizations;

public class OrganizationRepository(
    MetadataDbContext dbContext,
    ITransactionDurationTrackerService transactionDurationTracker,
    TimeProvider timeProvider) : IOrganizationRepository
{
    public async Task AddAsync(Organization organization, CancellationToken cancellationToken)
    {
        // The lookup and the insert share one transaction, so under serializable isolation no
        // concurrent insert of the same Id can land between the check and the save.
        await transactionDurationTracker.ExecuteInTransactionAsync(async ct =>
            {
                // we check if the entity is present in the db. if it is, we don't do anything.
                var currentOrg = await dbContext.Organizations.FindAsync([organization.Id], ct);
                if (currentOrg is null)
                {
                    await dbContext.Organizations.AddAsync(organization, ct);
                    await dbContext.SaveChangesAsync(ct);
                }
            },
            // Serializable could result in a Deadlock but before changing it consider that you would need to query instead dbContext.Organizations.FirstOrDefaultAsync with a unique constraint on (Id)
            System.Data.IsolationLevel.Serializable,cancellationToken);
    }

    /// <summary>
    /// Returns null for an unknown Id instead of throwing, unlike FindByIdAsync.
    /// </summary>
    public async Task<Organization?> GetAsync(OrganizationId organizationId, CancellationToken cancellationToken)
    {
        return await dbContext.Organizations.FindAsync([organizationId], cancellationToken);
    }

    public async Task<Organization> FindByIdAsync(OrganizationId organizationId,
        CancellationToken cancellationToken)
    {
        // FindAsync first checks entities the context already tracks and queries the database only
        // if none matches.
        return await dbContext.Organizations.FindAsync([organizationId], cancellationToken)
               ?? throw new NotFoundException(ErrorMessageKeys.BadOrganization);
    }

    public async Task DeleteAsync(OrganizationId organizationId, CancellationToken cancellationToken)
    {
        var org = await dbContext.Organizations.FirstOrDefaultAsync(t => t.Id == organizationId, cancellationToken);
        // An Id with no row is silently ignored, so repeated deletes of the same organization are
        // harmless.
        if (org is not null)
        {
            dbContext.Organizations.Remove(org);
            await dbContext.SaveChangesAsync(cancellationToken);
        }
    }

    public async Task<List<Entitlement>> GetEntitlementsAsync(OrganizationId organizationId,
        CancellationToken cancellationToken)
    {
        Organization organization = await FindByIdAsync(organizationId, cancellationToken);
        return organization.Entitlements;
    }

    public async Task UpdateEntitlementsAsync(OrganizationId organizationId,
        List<Entitlement> entitlements, CancellationToken cancellationToken)
    {
        Organization organization = await FindByIdAsync(organizationId, cancellationToken);
        // The whole list is replaced, and the timestamp is refreshed even when the new list
        // matches the old one.
        organization.Entitlements = entitlements;
        organization.LastEntitlementsUpdate = timeProvider.GetUtcNow().UtcDateTime;
        // Update marks every property of the organization as modified, so SaveChangesAsync writes
        // the full row.
        dbContext.Organizations.Update(organization);
        await dbContext.SaveChangesAsync(cancellationToken);
    }
}
