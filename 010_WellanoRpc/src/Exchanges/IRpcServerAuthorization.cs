using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Asserts that the caller holds a privilege on a named item; throws when not.
/// </summary>
public interface IRpcServerAuthorization<in T> where T : ValidPathBase
{
    Task AssertPrivilegesAsync(Privilege privilege, T name, CancellationToken cancellationToken);
}
