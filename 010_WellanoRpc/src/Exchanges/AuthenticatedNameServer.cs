/*
 * Adapts an AccessControl and a read-only permission store to IRpcServerAuthorization for paths of
 * type T. Each privilege check passes the privilege, name and caller's token, with the stored
 * permission store, to AssertServerAndItemPrivilegeAsync.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Exchanges;

internal readonly struct AuthenticatedNameServer<T> : IRpcServerAuthorization<T> where T : ValidPathBase
{
    private readonly AccessControl accessControl;
    private readonly IReadOnlyNamedStore<T, Permission> permissionStore;

    public AuthenticatedNameServer(AccessControl accessControl, IReadOnlyNamedStore<T, Permission> permissionStore)
    {
        this.accessControl = accessControl;
        this.permissionStore = permissionStore;
    }

    public Task AssertPrivilegesAsync(Privilege privilege, T name, CancellationToken cancellationToken)
    {
        return accessControl.AssertServerAndItemPrivilegeAsync(privilege, name, permissionStore, cancellationToken);
    }
}
