using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Entities;

// NOTE: Keep this record minimal to be materialized out of 1 single Hasura database query with limited amount of joins.
public record RoleMembership(RoleId RoleId, PrincipalId PrincipalId)
{
    /// <summary>
    /// Parameterless form for database loaders; both ids start as Empty.
    /// </summary>
    public RoleMembership() : this(RoleId.Empty, PrincipalId.Empty)
    {
    }
}
