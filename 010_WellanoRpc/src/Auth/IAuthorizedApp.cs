using Wellano.Io;
using Wellano.Persistence.AccessControl;

namespace Wellano.Rpc.Auth;

/// <summary>
/// What a server runs over a channel once the client is authenticated and authorized.
/// </summary>
public interface IAuthorizedApp
{
    Task RunAuthorizedAsync(StreamChannel channel, AccessControl accessControl, CancellationToken cancellationToken);
}
