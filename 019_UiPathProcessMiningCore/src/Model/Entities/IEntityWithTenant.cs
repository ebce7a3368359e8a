/*
 * Exposes an entity's TenantId through a read-only Tenant property.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Entities;

public interface IEntityWithTenant
{
    TenantId Tenant { get; }
}
