using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence;

/// <summary>
/// An interface for entities that have permissions on them.
/// </summary>
public interface IEntityPermission
{
    /// <summary>
    /// Returns the permission store.
    /// </summary>
    INamedStore<ValidPath, Permission> Permissions();
}
