/*
 * Holds an AccessControl and a read-only permission store keyed by a ValidPathBase-derived type;
 * the struct only stores the two values and exposes no members that use them.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Exchanges;

readonly struct AuthenticatedListNames<T>
    where T : ValidPathBase
{
    readonly AccessControl accessControl;
    readonly IReadOnlyNamedStore<T, Permission> permissions;

    public AuthenticatedListNames(AccessControl accessControl, IReadOnlyNamedStore<T, Permission> permissions)
    {
        this.accessControl = accessControl;
        this.permissions = permissions;
    }
}
