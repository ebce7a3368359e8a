/*
 * Declares a server, the builder that makes one from a channel or a plain Stream, and the
 * application a server drives through authenticate, process, write and clean-up steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Wellano.Io;
using Wellano.Persistence.Stores;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Runtime;
using Wellano.Web.Authentication;

namespace Wellano.Web;

/// <summary>
///     Anything that can act as a server.
/// </summary>
public interface IServer
{
    Task RunAsync(CancellationToken cancellationToken);
}

public interface IServerBuilder
{
    /// <summary>
    /// Lets callers choose between the IChannel and the Stream overload of Build.
    /// </summary>
    bool SupportsChannels();
    IServer Build<TIo>(TIo io) where TIo : IChannel;
    IServer Build(Stream s);
}

public interface IServerApplication
{
    Task<AuthorizationResult> AuthenticateAsync(HttpRequestInfo request, CancellationToken cancellationToken);
    Task<ResponseInfo> ProcessAsync(ReadBodyAsync readBodyAsync, HttpRequestInfo request, CancellationToken cancellationToken);
    Task WriteAsync(HttpRequestInfo requestInfo, Stream stream, CancellationToken cancellationToken);
    Task CleanUpAsync();

    /// <summary>
    /// ProcessAsync gets the body as this delegate returning an async stream, so the application
    /// reads body bytes only when it enumerates them.
    /// </summary>
    public delegate IAsyncEnumerable<ReadOnlyMemory<byte>> ReadBodyAsync(HttpRequestInfo req, CancellationToken cancellationToken);
}
