/*
 * Factories that create application instances: HTTP apps from HttpSettings and WebSocket apps with
 * no input, the latter having an authenticate step on the request and a processing step over any
 * IChannel type.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.Stores;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Runtime;
using Wellano.Web.Authentication;

namespace Wellano.Web;

public interface IAppContext
{
    IServerApplication GenerateApp(HttpSettings settings);
}

public interface IWebSocketAppContext
{
    IWebSocketApplication GenerateApp();
}

public interface IWebSocketApplication
{
    Task<AuthorizationResult> AuthenticateAsync(HttpRequestInfo request, CancellationToken cancellationToken);
    Task ProcessAsync<TIo>(TIo io, CancellationToken cancellationToken) where TIo : IChannel;
}
