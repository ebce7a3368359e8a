/*
 * Declares an endpoint's steps of metadata, authentication, authorization against an
 * AccessControl, processing into an IWritePayload and cleanup, beside the AuthMode values.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Runtime;
using Wellano.Persistence.Stores;
using Wellano.Persistence.PathMappings;
using Wellano.Web.Authentication;
using Wellano.Web.ResponseTypes;

namespace Wellano.Web.Server;

public enum AuthMode
{
    None,
    ServerNone,
    ServerItem,
    EndpointItem
}

public interface IEndpoint
{
    EndpointMetadata GetMetadata();
    Task<AuthorizationResult> AuthenticateAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Fully qualified because the type shares its name with its namespace, which is not imported
    /// here.
    /// </summary>
    Task<AuthorizationResult> AuthorizeAsync(Wellano.Persistence.AccessControl.AccessControl ac, CancellationToken cancellationToken);
    Task<IWritePayload> ProcessAsync(IServerApplication.ReadBodyAsync readBodyAsync, CancellationToken cancellationToken);
    Task CleanUpAsync();
}
