/*
 * Defines exchange factories for extractions, product-wide settings, per-server settings and logs,
 * and users. Each factory's NewServer is an iterator that, when enumerated, builds new server
 * exchanges bound to the given AccessControl and to mappings held since construction. The
 * extraction factory is abstract. Its base yields the shared directory, clone, delete, content,
 * permission and run-log exchanges, then appends a subclass's own exchanges from
 * ExtensionExchanges. Extraction items are checked against a per-item permission store; the
 * product, server and user exchanges receive no such store.
 */
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Logging;
using VersionHistory = Wellano.Common.VersionHistory;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// This non-generic root carries only the Names constants, so code such as ClearResultCacheClient
/// can use them without picking a path-mapping type.
/// </summary>
public abstract class ExtractionExchangesBase
{
    /// <summary>
    /// Being protected and empty, it lets only subclasses create instances.
    /// </summary>
    protected ExtractionExchangesBase()
    {
    }

    public readonly struct Names
    {
        public const string
            Delete = "delete-extraction",
            Clone = "clone-extraction";

        public const string
            GetGeneral = "get-extraction-general",
            SetGeneral = "set-extraction-general";

        public const string
            GetSource = "get-extraction-source",
            SetSource = "set-extraction-source";

        public const string
            GetList = "get-extraction-list",
            GetLastRuns = "get-last-runs",
            GetLastRun = "get-last-run";

        public const string Create = "create-extraction";

        public const string
            SetPermission = "set-extraction-permission",
            GetPermission = "get-extraction-permission";

        public const string
            GetColumnsOrder = "get-columns-order",
            SetColumnsOrder = "set-columns-order";

        public const string
            GetLogList = "get-log-list-extraction",
            GetLog = "get-log-extraction",
            GetRun = "get-run-extraction";

        public const string
            ListSubdirs = "list-extraction-subdir",
            CreateSubdir = "create-extraction-subdir",
            DeleteSubdir = "delete-extraction-subdir",
            MoveSubdir = "move-extraction-subdir";

        public const string
            MoveExtraction = "move-extraction";

        /// <summary>
        /// ClearResultCacheClient uses this as its exchange name; the string reads "delete"
        /// although the constant is named ClearResultCache.
        /// </summary>
        public const string ClearResultCache = "delete-result-cache";
    }
}

/// <summary>
/// Generic over the path-mapping type, so each extraction kind supplies its own mappings and reuses
/// the same exchange list.
/// </summary>
public abstract class ExtractionExchangesBase<T> : ExtractionExchangesBase, IExchangeFactory
    where T : ExtractionPathMappingsBase
{
    protected ExtractionExchangesBase(in ILog logger, in T pathMappings)
    {
        Logger = logger;
        PathMappings = pathMappings;
    }

    protected ILog Logger { get; }
    protected T PathMappings { get; }

    /// <summary>
    /// Exchanges specific to a subclass. They receive the same AccessControl and are yielded after
    /// every base exchange.
    /// </summary>
    protected abstract IEnumerable<IServerExchange> ExtensionExchanges(AccessControl accessControl);

    /// <summary>
    /// Stores and exchanges are created only as the sequence is enumerated, with a new permission
    /// store for each enumeration.
    /// </summary>
    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        // One permission store serves every exchange below, so all of them check the same
        // per-item permissions.
        var permissions = new NamedJsonStore<ValidPath, Permission>(Logger, PathMappings.Permission);
        // Listing subdirectories checks server access only, with no per-item permission.
        yield return GetAllDirNamesServer.RequiresServerAccess(Logger, Names.ListSubdirs, PathMappings.Config);
        // Creating and deleting subdirectories both get the config and logs mappings and require
        // the modify right on the item.
        yield return CreateSubdirectoryServer.RequiresServerAndItemAccess(Names.CreateSubdir, PathMappings.Config,
            PathMappings.Logs, Privilege.RightToModifyExtraction, accessControl, permissions);
        yield return DeleteSubdirectoryServer.RequiresServerAndItemAccess(Names.DeleteSubdir, PathMappings.Config,
            PathMappings.Logs, Privilege.RightToModifyExtraction, accessControl, permissions);
        yield return new MoveSubdirectoryServer(Names.MoveSubdir, PathMappings.Config, PathMappings.Logs);
        // Deletion runs the private Delete below, which passes the logger to the mapping
        // collection.
        yield return DeleteServer<ValidPath>.RequiresServerAndItemAccess(Names.Delete, Delete, accessControl,
            permissions, Logger, Privilege.RightToModifyExtraction);

        // The clone needs only the view right on its source; the mappings clone every file but
        // the general one, which is copied here.
        yield return CloneServer<ValidPath>.RequiresServerAndItemAccess(Names.Clone, (src, dest) =>
        {
            PathMappings.General.Clone(src, dest, mustExist: true);
            PathMappings.Clone(src, dest);
        }, accessControl, permissions);

        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess(Names.GetGeneral,
            PathMappings.General, true, accessControl, permissions);
        // Set and create both write the general mapping and need the same right. They differ only
        // in file mode: FileMode.Create versus FileMode.CreateNew.
        yield return new SetContentServer(Names.SetGeneral, PathMappings.General, FileMode.Create,
            Privilege.RightToModifyExtraction, accessControl, permissions, Logger);
        yield return new SetContentServer(Names.Create, PathMappings.General, FileMode.CreateNew,
            Privilege.RightToModifyExtraction, accessControl, permissions, Logger);

        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess(Names.GetSource,
            PathMappings.Source, true, accessControl, permissions);
        yield return new SetContentServer(Names.SetSource, PathMappings.Source, FileMode.Create,
            Privilege.RightToModifyExtraction, accessControl, permissions, Logger);

        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess(Names.GetPermission,
            PathMappings.Permission, false, accessControl, permissions);
        // Changing permissions needs ChangePermission rather than the modify right. It writes the
        // same mapping that the permission store above reads, so a change affects later checks
        // made through that store.
        yield return new SetContentServer(Names.SetPermission, PathMappings.Permission, FileMode.Create,
            Privilege.ChangePermission, accessControl, permissions, Logger);

        // The list is built from the general mapping, with the per-item permission store passed
        // in.
        yield return GetAllContentServer<ValidPath>.RequiresServerAndItemAccess(Logger, Names.GetList,
            PathMappings.General, accessControl, permissions);

        yield return new GetLastRunsServer(Logger, PathMappings.Logs, accessControl, permissions);
        // Last-run data comes from a statistics store that the mappings create for each
        // enumeration, not from the logs mapping.
        yield return new GetLastRunServer(accessControl, permissions, PathMappings.NewStatisticsStore(Logger));
        yield return new GetExtractionRunsServer(Logger, PathMappings.Logs, accessControl, permissions);
        // GetLog and GetRun read the same logs mapping and differ only in the file extension:
        // ".log" versus ".json".
        yield return new GetRunInfoServer(Names.GetLog, PathMappings.Logs, ".log", accessControl, permissions);
        yield return new GetRunInfoServer(Names.GetRun, PathMappings.Logs, ".json", accessControl, permissions);

        // Because this loop is inside the iterator, ExtensionExchanges is called only after every
        // base exchange has been consumed.
        foreach (var exchange in ExtensionExchanges(accessControl))
        {
            yield return exchange;
        }
    }

    /// <summary>
    /// A property cannot be passed by ref, so Logger is first copied to a local. Anything
    /// PathMappings.Delete assigns through that ref stays in the local and is discarded.
    /// </summary>
    private void Delete(ValidPath name)
    {
        var logger = Logger;
        PathMappings.Delete(name, ref logger);
    }
}

/// <summary>
/// Builds product-wide exchanges: ping, version, license status, restart, certificate listing, and
/// get/set pairs for the TLS, server-permission and endpoint settings files. None of them receives
/// the AccessControl or a permission store.
/// </summary>
public class ProductExchanges : IExchangeFactory
{
    private readonly string serviceName;
    /// <summary>
    /// Passed to the version exchange, whose callback ignores its argument.
    /// </summary>
    private readonly VersionHistory.VersionNumber ourVersion;
    private readonly Persistence.PathMappings.Collections.ProductPathMappings productPathMappings;

    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        // The ping reply writes the client build to stderr.
        yield return new Pong(Names.Pong, build =>
        {
            Console.Error.WriteLine($"server -- client version {build}");
        });
        yield return new GetVersionServer(ourVersion, _ => { });
        yield return new GetLicenseStatusServer(productPathMappings.Name, productPathMappings.LicensePath);
        // Restart receives the service name held since construction.
        yield return new RestartServer(serviceName);
        yield return new GetCertificatesServer();
        yield return new GetCertificateStoresServer();
        // Each single settings file has a get exchange and a set exchange over the same mapping.
        yield return new GetContentSingleServer(Names.GetTlsSettings, productPathMappings.TlsSettings);
        yield return new SetContentSingleServer(Names.SetTlsSettings, productPathMappings.TlsSettings);
        yield return new GetContentSingleServer(Names.GetServerPermission, productPathMappings.ServerPermission);
        yield return new SetContentSingleServer(Names.SetServerPermission, productPathMappings.ServerPermission);
        yield return new GetContentSingleServer(Names.GetEndpoint, productPathMappings.Endpoint);
        yield return new SetContentSingleServer(Names.SetEndpoint, productPathMappings.Endpoint);
    }

    public ProductExchanges(in ProductPathMappings productPathMappings, in VersionHistory.VersionNumber ourVersion, in string serviceName)
    {
        this.productPathMappings = productPathMappings;
        this.ourVersion = ourVersion;
        this.serviceName = serviceName;
    }

    public readonly struct Names
    {
        public const string
            Pong = "pong",
            HastaLuego = "hasta-luego";

        public const string
            GetVersion = "get-version",
            GetLicense = "get-license",
            SetLicense = "set-license",
            GetLicenseStatus = "get-license-status",
            RestartServer = "restart-server";

        public const string
            GetStoreCertificates = "get-certificates",
            GetCertificateStores = "get-certificate-stores",
            GetTlsSettings = "get-tls-settings",
            SetTlsSettings = "set-tls-settings";

        public const string
            GetServerPermission = "get-server-permission",
            SetServerPermission = "set-server-permission";

        public const string
            GetEndpoint = "get-endpoint",
            SetEndpoint = "set-endpoint";

        public const string Shutdown = "shutdown";
        public const string Ping = "ping";
    }
}

/// <summary>
/// Builds per-server settings and log exchanges. Their names are built from the server name taken
/// from the mappings, so each server gets its own set of names.
/// </summary>
public sealed class ServerExchanges : IExchangeFactory
{
    private readonly ILog logger;
    private readonly Persistence.PathMappings.Collections.ServerPathMappings serverPathMappings;

    public ServerExchanges(in ILog logger, in Persistence.PathMappings.Collections.ServerPathMappings serverPathMappings)
    {
        this.logger = logger;
        this.serverPathMappings = serverPathMappings;
    }

    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        // ServerName is read through the IServerPathMappings interface, and the names are rebuilt
        // on every enumeration.
        var names = new ExchangeNames(((IServerPathMappings)serverPathMappings).ServerName);
        yield return new GetContentSingleServer(names.GetGeneral, serverPathMappings.General);
        yield return new SetContentSingleServer(names.SetGeneral, serverPathMappings.General);
        // Listener and worker logs use ValidLogPath and need only server access, not per-item
        // permissions.
        yield return GetAllNamesServer<ValidLogPath>.RequiresServerAccess(logger, names.GetListenerLogList,
            serverPathMappings.LogsListener);
        yield return GetContentServer<ValidLogPath>.RequiresServerAccess(names.GetListenerLog,
            serverPathMappings.LogsListener, true);
        yield return GetAllNamesServer<ValidLogPath>.RequiresServerAccess(logger, names.GetWorkerLogList,
            serverPathMappings.LogsWorker);
        yield return GetContentServer<ValidLogPath>.RequiresServerAccess(names.GetWorkerLog,
            serverPathMappings.LogsWorker, true);
    }

    /// <summary>
    /// For example, a server name of "agent" gives GetGeneral "get-agent-general",
    /// GetListenerLogList "get-agent-log-list" and GetWorkerLog "get-agent-worker-log".
    /// </summary>
    public readonly struct ExchangeNames
    {
        internal ExchangeNames(string serverName)
        {
            GetGeneral = $"get-{serverName}-general";
            SetGeneral = $"set-{serverName}-general";
            GetListenerLogList = $"get-{serverName}-log-list";
            GetListenerLog = $"get-{serverName}-log";
            GetWorkerLogList = $"get-{serverName}-worker-log-list";
            GetWorkerLog = $"get-{serverName}-worker-log";
        }

        public string GetGeneral { get; }
        public string SetGeneral { get; }

        public string GetListenerLogList { get; }
        public string GetListenerLog { get; }

        public string GetWorkerLogList { get; }
        public string GetWorkerLog { get; }
    }
}

/// <summary>
/// Builds user exchanges, which check server-level access only; none gets a per-item permission
/// store. The credential store is supplied by the caller rather than built from the mappings.
/// </summary>
public sealed class UserExchanges : IExchangeFactory
{
    private readonly INamedStore<ValidPath, UserCredentials> credentialStore;
    private readonly ILog logger;
    private readonly UserPathMappings userPathMappings;

    public UserExchanges(
        in ILog logger,
        in UserPathMappings userPathMappings, INamedStore<ValidPath, UserCredentials> credentialStore)
    {
        this.logger = logger;
        this.userPathMappings = userPathMappings;
        this.credentialStore = credentialStore;
    }

    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        yield return GetUserNamesServer.RequiresServerAccess(logger, Names.GetList, accessControl,
            userPathMappings.General);
        yield return GetContentServer<ValidPath>.RequiresServerAccess(Names.GetGeneral, userPathMappings.General, true);
        // Updating general user data needs RightToModifyUser and takes neither access control nor
        // a permission store.
        yield return new SetContentServer(Names.SetGeneral, userPathMappings.General, FileMode.Create,
            Privilege.RightToModifyUser, logger);
        // Two SetUserServer instances share one credential store: one for existing users (isNew
        // false) and one for new users (isNew true).
        yield return new SetUserServer(credentialStore, accessControl, isNew: false);
        yield return new SetUserServer(credentialStore, accessControl, isNew: true);
        // Deleting a user needs RightToDeleteUser, a privilege separate from the one for modifying
        // a user.
        yield return DeleteServer<ValidPath>.RequiresServerAccess(Names.Delete, userPathMappings.Delete, logger,
            Privilege.RightToDeleteUser);
        // NewAsync is waited on synchronously with CancellationToken.None, so this step blocks the
        // enumerating thread until the privilege server is built.
        yield return GetUserPrivilegeServer.NewAsync(accessControl, CancellationToken.None).GetAwaiter().GetResult();
    }

    public readonly struct Names
    {
        public const string
            GetList = "get-user-list",
            GetGeneral = "get-user-general",
            SetGeneral = "set-user-general",
            SetPassword = "set-password",
            Create = "create-user",
            Delete = "delete-user",
            GetPrivilege = "get-user-privilege";
    }
}
