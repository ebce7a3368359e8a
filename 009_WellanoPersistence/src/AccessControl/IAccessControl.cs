using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// An interface for the access control module.
/// </summary>
public interface IAccessControl : IAccessControlContext
{
    /// <summary>
    /// Whether the user has a given server privilege.
    /// </summary>
    /// <param name="privilege"></param>
    /// <param name="cancellationToken"></param>
    public Task<Privilege> HasServerPrivilegeAsync(Privilege privilege, CancellationToken cancellationToken);
    
    /// <summary>
    /// Whether the user has a given server/item privilege.
    /// </summary>
    /// <param name="privilege"></param>
    /// <param name="itemName"></param>
    /// <param name="store"></param>
    /// <param name="cancellationToken"></param>
    /// <typeparam name="T"></typeparam>
    public Task<Privilege> HasServerAndItemPrivilegeAsync<T>(Privilege privilege, T itemName,
        IReadOnlyNamedStore<T, Permission> store, CancellationToken cancellationToken) where T : ValidPathBase;
}
