/*
 * Stores and reads audit entries. It adds one IAuditDetails or many, lists a tenant's Audit
 * entities up to a QueryLimit, and purges old entries.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories.Audit.DetailsRecords;

namespace UiPath.ProcessMining.Core.Repositories.Audit;

public interface IAuditRepository
{
    Task AddAsync(IAuditDetails auditEntry, CancellationToken token);
    Task AddAsync(IEnumerable<IAuditDetails> auditEntries, CancellationToken token);
    /// <summary>
    /// The name Entities.Audit is qualified because Audit is also the name of this namespace.
    /// </summary>
    Task<IEnumerable<Entities.Audit>> GetAuditByTenantAsync(TenantId tenantId, QueryLimit limit, CancellationToken token);
    Task PurgeOldEntries(CancellationToken cancellationToken);
}
