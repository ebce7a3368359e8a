/*
 * Joins the user, server, log and statistics providers into one environment for a server with
 * settings of type T, and also exposes the permission store, the general store and the credential
 * checker directly.
 */
using Wellano.Io;
using Wellano.Persistence.Stores;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Web.ResponseTypes;
using Wellano.Runtime;
using Wellano.Runtime.Core;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.PathMappings;

namespace Wellano.Web.Server;

public interface IServerEnvironment<T> : IUserProvider, IServerProvider<T>, ILogProvider, IStatisticsProvider where T : WebGeneralSettings, new()
{
    IStore<Permission> Permissions { get; }

    IStore<T> General { get; }

    ICustomAuthentication Credentials { get; }
}
