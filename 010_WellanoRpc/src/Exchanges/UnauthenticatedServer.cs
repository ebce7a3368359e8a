using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges;

/// <summary>
///     Human user may want to execute commands on a server without passing
///     any credentials associated with this server;
///     e.g., a user may want to list available sources, and by default
///     only those sources that the user can access (e.g., have security
///     access for such sources) are listed; however, if a server sees a user in
///     personal access control list (even if it is a granular exception to a rule like
///     in NTFS access control lists) then the server should consider human user
///     user as an `unauthenticate user`.
/// </summary>
internal readonly struct UnauthenticatedServer<T> : IRpcServerAuthorization<T>
    where T : ValidPathBase
{
    /// <summary>
    /// Grants every privilege for every item; use only where the caller is deliberately treated as
    /// unauthenticated.
    /// </summary>
    public Task AssertPrivilegesAsync(Privilege privilege, T name, CancellationToken cancellationToken) =>
        Task.CompletedTask;
}
