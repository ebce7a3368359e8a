/*
 * Builds a ServerPersistence from three test stores: permissions, server logs and general server
 * settings of type T. Each permission method here also replaces the general loader with one that
 * only sets ServerAuthentication to RestrictedAccess. WithServerSettings writes that same field,
 * so whichever of these calls comes last decides the general loader.
 */
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Web;

namespace Tests.Core.Builder;

public class ServerBuilder<T> : AuthorizedEntityBuilder<ServerBuilder<T>, T> where T : WebGeneralSettings, IJsonSerializable, new()
{
    readonly List<(ValidLogPath path, string log)> serverLogs = [];
    public ServerBuilder<T> WithServerLog(ValidLogPath name, string s)
    {
        serverLogs.Add((name, s));
        return this;
    }
    public ServerBuilder<T> WithServerSettings(Action<T> load)
    {
        generalLoader = load;
        return this;
    }

    public override ServerBuilder<T> WithPermissions(Action<Permission> load)
    {
        generalLoader = g => g.ServerAuthentication = ServerAuthentication.RestrictedAccess;
        return base.WithPermissions(load);
    }
    public override ServerBuilder<T> RestrictedNoUsers()
    {
        generalLoader = g => g.ServerAuthentication = ServerAuthentication.RestrictedAccess;
        return base.RestrictedNoUsers();
    }
    public override ServerBuilder<T> RestrictedFullUserSet()
    {
        generalLoader = g => g.ServerAuthentication = ServerAuthentication.RestrictedAccess;
        return base.RestrictedFullUserSet();
    }
    public override ServerBuilder<T> RestrictedFullNoAccessUserSet()
    {
        generalLoader = g => g.ServerAuthentication = ServerAuthentication.RestrictedAccess;
        return base.RestrictedFullNoAccessUserSet();
    }

    /// <summary>
    /// A null loader falls back to TestEnvironmentHelper.DefaultLoader, so each single store gets a
    /// callback, and the logs collected so far go to the log store.
    /// </summary>
    public ServerPersistence<T> Build()
    {
        return new ServerPersistence<T>(
            new ConfigurableSingleStore<Permission>(permissionLoader ?? TestEnvironmentHelper.DefaultLoader),
            new ConfigurableLogStore(serverLogs),
            new ConfigurableSingleStore<T>(generalLoader ?? TestEnvironmentHelper.DefaultLoader)
        );
    }
}
