/*
 * Pairs a tenant with a principal id; the parameterless form uses empty values.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Entities;

public record TenantMembership(TenantId TenantId, Guid PrincipalId)
{
    public TenantMembership() : this(TenantId.Empty,Guid.Empty)
    {
    }
}
