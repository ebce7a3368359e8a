/*
 * Records which actions a role may perform in a tenant. Equals and GetHashCode both use the tenant
 * id, the assignee role id and the actions value. No == operator is declared, so == on this type
 * compares references while Equals compares these values.
 */
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Entities;

public class ConfiguredTenantPermission
{
    public ConfiguredTenantPermission()
    {
    }

    /// <summary>
    /// The parameter order (tenant, role, actions) differs from the order of the assignments below.
    /// </summary>
    public ConfiguredTenantPermission(TenantId tenantId, RoleId assigneeId, TenantActions actions)
    {
        AssigneeId = assigneeId;
        Actions = actions;
        TenantId = tenantId;
    }

    public TenantId TenantId { get; init; }

    public Tenant Tenant { get; set; } = null!;

    public RoleId AssigneeId { get; init; }

    public Role Assignee { get; init; } = null!;

    public TenantActions Actions { get; init; }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        return obj.GetType() == GetType() && Equals((ConfiguredTenantPermission)obj);
    }

    /// <summary>
    /// Actions is cast to int before hashing; together with the two ids this mirrors the fields
    /// that Equals checks.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(AssigneeId, (int)Actions, TenantId);

    private bool Equals(ConfiguredTenantPermission other) =>
        AssigneeId.Equals(other.AssigneeId)
        && Actions == other.Actions && TenantId.Equals(other.TenantId);
}
