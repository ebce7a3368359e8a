using UiPath.ProcessMining.Contracts.Licensing;
using UiPath.ProcessMining.Core.Model.Entities;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// An organization and the licence entitlements last received for it.
/// </summary>
public class Organization : IEntityWithId<OrganizationId>
{
    public OrganizationId Id { get; init; }
    public List<Entitlement> Entitlements { get; set; } = new();
    public DateTime LastEntitlementsUpdate { get; set; }
}
