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
/// Holds only the extraction exchange names, so code can reach them without naming a concrete
/// path-mapping type.
/// </summary>
public abstract class ExtractionExchangesBase
{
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

        public const string ClearResultCache = "delete-result-cache";
    }
}

/// <summary>
/// Builds the shared extraction exchanges; subclasses add their own through ExtensionExchanges,
/// which are yielded last.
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

    protected abstract IEnumerable<IServerExchange> ExtensionExchanges(AccessControl accessControl);

    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        var naked = PathMappings.AddAccessControl(accessControl);
        yield return new Administration<ValidPath>(
            new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.DatabaseTableScope, naked.FileTableScope, naked.ColumnsOrder,
            x => Privilege.RightToViewExtraction, Logger);
        yield return new DeleteItem<ValidPath, IServerExchange>(
            new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), x => Privilege.RightToModifyExtraction,
            x => Delete(x));

        // The clone needs only the view right on its source; a clone path that is null or not
        // valid becomes null.
        yield return new CloneExtraction(
            new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General, Logger,
            Privilege.RightToViewExtraction,
            clonePath: p =>
            {
                // Clone paths are worked out through a fresh access-controlled general scope,
                // while the clone itself runs on the unwrapped mappings.
                var ret = ((IFileTableScope<Generic.GeneralPersistence>)PathMappings).AddAccessControl(accessControl).Cloner.ClonePath(p);
                return ret != null && ret.TryGetValidPath(out var v) ? v : null;
            },
            clone: (src, dest) =>
            {
                var ret = PathMappings.Cloner.Clone(src, dest, Logger);
                return ret;
            },
            permissions: naked.Permissions);

        yield return new ReadItem<
            ValidPath, Generic.GeneralPersistence.FileFormatMigrations, IServerExchange, CommonExtraction.Readable.General
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.Generic.MigrateGeneral, Logger,
            x => Privilege.RightToViewExtraction, x => x.FileData.ToReadable());
        yield return new UpdateItem<
            ValidPath, GenericPersistence, GenericPersistence.WritingFormats, IServerExchange, CommonExtraction.Generic.Updatable.General
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, Logger,
            x => Privilege.RightToModifyExtraction,
            (x, y) => x with { Generic = x.Generic with { General = y } },
            c => c.FileData.GetPath.GetValidPath()
        );

        yield return new ReadItem<
            ValidPath, Generic.GeneralPersistence.FileFormatMigrations, IServerExchange, CommonExtraction.Readable.Source
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.Generic.MigrateGeneral, Logger,
            x => Privilege.RightToViewExtraction, x => x.FileData.ContainedExtraction.ToReadable());
        yield return new UpdateItem<
            ValidPath, GenericPersistence, GenericPersistence.WritingFormats,
            IServerExchange, CommonExtraction.Updatable.Source
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, Logger,
            x => Privilege.RightToModifyExtraction,
            (x, y) => x with { Generic = x.Generic with { ContainedExtraction = x.ContainedExtraction with { Source = y } } },
            c => c.FileData.GetPath.GetValidPath()
        );

        yield return new GetList(
            naked.FileBasenames, naked.DatabaseTableScope, naked.FileTableScope,
            accessControl, naked.Permissions,
            naked.General, naked.Generic.MigrateGeneral,
            x => Privilege.RightToViewExtraction,
            naked.ContainedExtractionMappings.GetContainedExtraction,
            Logger
        );

        yield return new AddToDatabaseNoJobFile<
            ValidPath, Generic.GeneralPersistence.FileFormatMigrations,
            IServerExchange, (ValidPath, ExtractionFiles.Generic.GeneralPersistence.FileFormat)
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.FileTableScope,
            naked.General,
            naked.Generic.MigrateGeneral, Logger,
            Privilege.RightToModifyExtraction, Privilege.RightToViewExtraction,
            naked.GetType);

        yield return new GetLastRuns(Logger,
            naked.GetUtc,
            naked.Permissions,
            accessControl,
            naked.ContainedExtractionMappings.GetOutputParameters,
            naked.FileBasenames,
            x => Privilege.RightToViewExtraction);

        // Extension exchanges come after the common ones, so the common ones are always listed
        // first.
        foreach (var exchange in ExtensionExchanges(accessControl))
        {
            yield return exchange;
        }
    }

    /// <summary>
    /// Delete takes the logger by ref, so a local copy is passed in and the Logger property itself
    /// is never reassigned.
    /// </summary>
    private void Delete(ValidPath name)
    {
        var logger = Logger;
        PathMappings.Delete(name, ref logger);
    }
}

public class ProductExchanges : IExchangeFactory
{
    private readonly string serviceName;
    private readonly VersionHistory.VersionNumber ourVersion;
    private readonly Persistence.PathMappings.Collections.ProductPathMappings productPathMappings;

    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        // The only exchange given here is the ping reply, which writes the client build to stderr.
        yield return new Pong(Names.Pong, build =>
        {
            Console.Error.WriteLine($"server -- client version {build}");
        });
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
        // Exchange names embed the server name, so each server kind gets its own distinct set.
        var names = new ExchangeNames(((IServerPathMappings)serverPathMappings).ServerName);
        var mm = serverPathMappings.AddAccessControl(accessControl);
        yield return new ReadItem<
            Nil, Server.JsonPersistence.FileFormatMigrations, IServerExchange, Server.Readable
        >(new NoName(),
            mm.General, mm.MigrateGeneral, logger,
            x => Privilege.RightToViewExtraction, x => x.ToReadable());

        yield return new ReplaceItem<
            Nil, Server.WritingFormats, Server.WritingFormats, IServerExchange, Server.Writable
        >(new NoName(),
            mm.General, logger,
            x => Privilege.RightToModifyExtraction,
            x => Server.ToWritable(x, mm.GetServerTypes));

        yield return new GetLogList
        (
            mm.ListWorkerLogs, mm.ListListenerLogs,
            new Nil[] { default }.ToList(),
            new NoName(),
            accessControl, mm.Permissions,
            mm.General, mm.MigrateGeneral,
            x => Privilege.RightToViewExtraction,
            logger
        );

        yield return new GetLog(
            mm.ListWorkerLogs.ListingNames, mm.ListListenerLogs.ListingNames,
            new NoName(),
            accessControl, mm.Permissions,
            mm.General, mm.MigrateGeneral,
            x => Privilege.RightToViewExtraction,
            (x, i, l, pool, q, name, cancellationToken) => mm
                .Listing.WhenGetListingStarted(x, i, l, pool, q, name, cancellationToken),
            (x, i, pool, log, q, name, cancellationToken) => mm
                .Listing.WhenGetListing(x, i, pool, log, q, name, cancellationToken),
            mm.Listing.LogPoolNames.ShortListeningName,
            mm.Listing.LogPoolNames.ShortWorkerName,
            logger
        );
    }

    /// <summary>
    /// Builds the per-server exchange names, for example serverName "agent" gives
    /// "get-agent-general" and "get-agent-worker-log".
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
        var naked = userPathMappings.AddAccessControl(accessControl);
        yield return new GetListNames
        (
            naked.Credentials,
            naked.PermissionStore, naked.General, naked.Credentials, accessControl, naked.Permissions,
            naked.MigrateGeneral,
            x => Privilege.RightToViewUser,
            logger
        );

        yield return new ReadItem<
            ValidPath, UserConfigPersistence.FileFormatMigrations, IServerExchange, UserConfig.Readable
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.MigrateGeneral, logger,
            x => Privilege.RightToViewUser, UserConfig.ToReadable);

        yield return new UpdateItem<
            ValidPath, UserConfigPersistence.JsonPersistence, UserConfigPersistence.WritingFormats,
            IServerExchange, string?
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            logger,
            x => Privilege.RightToSetPassword,
            static (x, y) => x with { Password = y },
            x => x.FileData.GetPath.GetValidPath());

        yield return new ReplaceItem<
            ValidPath, UserConfigPersistence.FileFormatMigrations, UserConfigPersistence.WritingFormats,
            IServerExchange, UserConfig.Writable
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            logger,
            x =>
            {
                // The "is var _" pattern always matches, so the password right is added whenever
                // PasswordProvided is true, even for an empty password.
                if (x.PasswordProvided && x.Password!.IsNotNullOrEmpty() is var _)
                {
                    return [Privilege.RightToModifyUser, Privilege.RightToSetPassword];
                }

                return [Privilege.RightToModifyUser];
            },
            x => x.ToWritable());

        yield return new AddToDatabaseNoJobFile<
            ValidPath, UserConfigPersistence.FileFormatMigrations,
            IServerExchange, (ValidPath, ExtractionFiles.Generic.GeneralPersistence.FileFormat)
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.DatabaseTableScope,
            naked.General,
            naked.MigrateGeneral, logger,
            x =>
            {
                // The creation right grows with what the new user gets: a password and admin need
                // the strongest right, a password alone the middle one, and anything else the
                // weakest.
                return x.ValidatedNew() switch
                {
                    ({ } y, true, true) => Privilege.RightToCreateUserWithPasswordAndAdmin,
                    ({ } y, true, _) => Privilege.RightToCreateUserWithPassword,
                    _ => Privilege.RightToCreateUserWithoutPassword,
                };
            },
            Privilege.RightToViewUser, cancellationToken => x =>
                UserConfigPersistence.NewProper(x, cancellationToken, this));

        yield return new DeleteIfPermitted
        (
            new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            x => Privilege.RightToDeleteUser,
            logger, x =>
            {
                // The user's mapping lock is freed only after the delete, and it is freed whatever
                // the delete outcome.
                var outcome = naked.Delete(x, logger);
                MappingsSubdir.FreeUser(naked.Mappings.LockerPath, x);

                return outcome;
            },
            naked.MigrateGeneral
        );

        yield return new GetPrivilege<
            ValidPath, UserConfigPersistence.FileFormatMigrations, IServerExchange
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.MigrateGeneral,
            Privilege.RightToViewUser, logger);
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
