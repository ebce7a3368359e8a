/*
 * Models an entity identified by a PrincipalId and a PrincipalTypes value, with sets linking it to
 * roles, tenants, process app edits and publications. Equality and hashing use only Id and Type,
 * so two instances with the same pair are equal even when their collections differ.
 */
using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Entities;

public class Principal : IEntityWithId<PrincipalId>
{
    public ICollection<Role>? Roles { get; } = new HashSet<Role>();
    public ICollection<Tenant>? Tenants { get; } = new HashSet<Tenant>();
    public ICollection<ProcessAppEdit>? Edits { get; } = new HashSet<ProcessAppEdit>();
    public ICollection<ProcessAppPublication>? Publications { get; } = new HashSet<ProcessAppPublication>();

    public Principal()
    {
    }

    public Principal(PrincipalId id, PrincipalTypes type) : this()
    {
        Id = id;
        Type = type;
    }

    public PrincipalTypes Type { get; init; }

    public PrincipalId Id { get; init; }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The runtime types must match exactly, so an instance of a derived type never equals a
        // plain Principal with the same Id and Type.
        return obj.GetType() == GetType() && Equals((Principal)obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Id, (int)Type);
    }

    private bool Equals(Principal other)
    {
        return Id.Equals(other.Id) && Type == other.Type;
    }
}
