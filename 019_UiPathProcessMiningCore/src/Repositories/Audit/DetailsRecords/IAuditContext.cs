/*
 * Holds the acting user and tenant for audit entries; both properties are settable.
 */
using UiPath.ProcessMining.Core.Entities;
namespace UiPath.ProcessMining.Core.Repositories.Audit.DetailsRecords;

public interface IAuditContext
{
    PrincipalId User { get; set; }
    TenantId Tenant { get; set; }
}
