/*
 * Links one principal to one tenant with the tenant actions it may perform, and compares
 * permissions by value. Two instances are equal when tenant, user and actions all match, and the
 * User and Tenant object references play no part in equality or hashing.
 */
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Entities;

public sealed class TenantPermission
{
    public TenantPermission() { }

    public TenantPermission(TenantId tenantId, PrincipalId userId, TenantActions actions)
    {
        TenantId = tenantId;
        UserId = userId;
        Actions = actions;
    }

    public TenantId TenantId { get; init; }

    public PrincipalId UserId { get; init; }

    public TenantActions Actions { get; init; }

    public Principal User { get; set; } = null!;

    public Tenant Tenant { get; set; } = null!;

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((TenantPermission)obj);
    }

    public override int GetHashCode()
    {
        // Actions is cast to int so the hash follows the same enum value that Equals compares.
        return HashCode.Combine(TenantId, UserId, (int)Actions);
    }

    private bool Equals(TenantPermission other)
    {
        return TenantId.Equals(other.TenantId) && UserId.Equals(other.UserId) && Actions == other.Actions;
    }
}
