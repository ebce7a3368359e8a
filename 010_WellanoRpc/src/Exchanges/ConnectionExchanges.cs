/*
 * Builds the server exchanges for connections. NewServer returns a lazy sequence; once enumeration
 * starts, it creates one permission store and one ConnectionPersistence over the connection path
 * mappings. These go, with the caller's AccessControl, to the exchanges that use them. The
 * general, definition and permission files are served by generic get, set and delete exchanges.
 * Secrets, source tests, metadata lookups and transactions get dedicated servers. Whether a
 * secrets-reading exchange exists depends on the getsPasswords flag given at construction.
 */
using System.Security.Principal;
using Wellano.Connections;
using Wellano.Extractors.Bapi;
using Wellano.Connections.Source;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public class ConnectionExchanges : IExchangeFactory
{
    private readonly Connections.IConnectionsMetadata connectionsMetadata;
    private readonly ConnectionPathMappings connectionPathMappings;
    /// <summary>
    /// When false, no GetSecretsServer is yielded by any server built here.
    /// </summary>
    private readonly bool getsPasswords;
    private readonly ILog logger;

    /// <summary>
    /// The same crypto store goes both into ConnectionPersistence and directly to SetSecretsServer.
    /// </summary>
    private readonly IRsaCryptoStore rsaCryptoStore;

    /// <param name="getsPasswords">False for test server, which cannot decrypt passwords.</param>
    public ConnectionExchanges(ILog logger, Connections.IConnectionsMetadata connectionsMetadata,
        ConnectionPathMappings connectionPathMappings, IRsaCryptoStore rsaCryptoStore, bool getsPasswords)
    {
        this.logger = logger;
        this.connectionsMetadata = connectionsMetadata;
        this.connectionPathMappings = connectionPathMappings;
        this.rsaCryptoStore = rsaCryptoStore;
        this.getsPasswords = getsPasswords;
    }

    /// <summary>
    /// This is an iterator, so nothing is built until the caller enumerates. Each enumeration
    /// creates a new permission store and persistence object; only the constructor-supplied objects
    /// are shared between enumerations.
    /// </summary>
    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        // Every exchange below checks the caller's rights on the server and on the connection
        // against this one permission store.
        var m = connectionPathMappings;
        var permissions = new PermissionStore(logger, m.Permission);
        // The persistence object holds the same permissions instance used for the checks, plus the
        // secrets, definition and legacy password stores. The secrets, delete, test and metadata
        // exchanges all go through it.
        var stores = new ConnectionPersistence(m.Config, connectionsMetadata,
            new ConnectionGeneralStore(logger, m.General), permissions,
            new Persistence.ProtectedSecretsStore(logger, m.Secrets), new ConnectionDefinitionStore(logger, m.Definition),
            rsaCryptoStore, new LegacyConnectionPasswordStore(logger, m.LegacyPassword), new LegacyPasswordCrypto());
        // The as-cast keeps the identity only if it is a WindowsIdentity. For any other identity
        // type it yields null, and that null is what both test exchanges receive.
        var callerIdentity = accessControl.GetIdentity() as WindowsIdentity;

        // Create and set exchanges write the same mapping. Create passes FileMode.CreateNew and
        // set passes FileMode.Create, the System.IO modes that differ in whether an existing item
        // may be replaced.
        yield return new SetContentServer(Names.CreateGeneral, m.General, FileMode.CreateNew,
            Privilege.RightToModifyConnection, accessControl, permissions, logger);
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess(Names.GetGeneral, m.General, true,
            accessControl, permissions);
        yield return new SetContentServer(Names.SetGeneral, m.General, FileMode.Create,
            Privilege.RightToModifyConnection, accessControl, permissions, logger);
        yield return new SetContentServer(Names.CreateConnectionDefinition, m.Definition, FileMode.CreateNew,
            Privilege.RightToModifyConnection, accessControl, permissions, logger);
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess(Names.GetConnectionDefinition,
            m.Definition, true, accessControl, permissions);
        yield return new SetContentServer(Names.SetConnectionDefinition, m.Definition, FileMode.Create,
            Privilege.RightToModifyConnection, accessControl, permissions, logger);

        // When getsPasswords is false the secrets cannot be decrypted, so they are not handed out.
        if (getsPasswords)
        {
            yield return new GetSecretsServer(stores, accessControl, permissions);
        }

        // Unlike reading, setting secrets is offered whatever getsPasswords is.
        yield return new SetSecretsServer(rsaCryptoStore, stores, accessControl, permissions);

        // The delete callback is synchronous, so it blocks until DeleteAsync completes. Because it
        // uses CancellationToken.None, the deletion does not observe a request token.
        yield return DeleteServer<ValidPath>.RequiresServerAndItemAccess(Names.Delete,
            x => stores.DeleteAsync(x, CancellationToken.None).GetAwaiter().GetResult(), accessControl, permissions,
            logger, Privilege.RightToModifyConnection);

        // The new-source test gets only the logger and caller identity. The existing-source test
        // also gets the persistence object, access control and permission store.
        yield return new TestSourceServer(logger, callerIdentity);
        yield return new TestExistingSourceServer(logger, callerIdentity, stores, accessControl, permissions);

        // Both listings read the general mapping and get access control and permissions for their
        // server and item checks.
        yield return GetAllContentServer<ValidPath>.RequiresServerAndItemAccess(logger, Names.GetList, m.General,
            accessControl, permissions);
        yield return GetAllNamesServer<ValidPath>.RequiresServerAndItemAccess(logger, Names.GetNames, m.General,
            accessControl, permissions);

        // Reading the current permission needs only the view right, while changing it needs the
        // right to change permissions.
        yield return GetContentServer<ValidPath>.RequiresServerAndItemAccess(Names.GetPermission, m.Permission,
            false, accessControl, permissions);
        yield return new SetContentServer(Names.SetPermission, m.Permission, FileMode.Create,
            Privilege.ChangePermission, accessControl, permissions, logger);

        // Every metadata lookup below shares the persistence object and permission store built at
        // the start of this enumeration.
        yield return new GetTableFunctionModulesServer(logger, stores, accessControl, permissions);
        yield return new RefreshExtractionMetadataServer(logger, stores, accessControl, permissions);
        yield return new SearchBapisServer(logger, stores, accessControl, permissions);
        yield return new RetrieveBapiServer(logger, stores, accessControl, permissions);
        yield return new SearchTablesServer(logger, stores, accessControl, permissions);
        yield return new RetrieveTableServer(logger, stores, accessControl, permissions);
        yield return new SearchReportsServer(logger, stores, accessControl, permissions);
        yield return new SearchReportsTCodeServer(logger, stores, accessControl, permissions);
        yield return new RetrieveReportServer(logger, stores, accessControl, permissions);
        yield return new RetrieveReportTCodeServer(logger, stores, accessControl, permissions);
        yield return new GetReportColumnsServer(logger, stores, accessControl, permissions);
        // This server gets its own ConnectionDefinitionStore over the same definition mapping, in
        // addition to the shared persistence object.
        yield return new StartTransactionServer(Names.StartTransaction,
            new ConnectionDefinitionStore(logger, m.Definition), stores);
    }

    /// <summary>
    /// Holds no instance data; it only groups the exchange name constants.
    /// </summary>
    public readonly struct Names
    {
        public const string
            CreateGeneral = "create-connection",
            GetList = "get-connection-list",
            Delete = "delete-connection",
            GetNames = "get-connection-names",
            GetGeneral = "get-connection-general",
            SetGeneral = "set-connection-general",
            CreateConnectionDefinition =
                "create-connection-definition",
            GetConnectionDefinition = "get-connection-definition",
            SetConnectionDefinition = "set-connection-definition";

        public const string
            GetSecrets = "get-connection-secrets",
            SetSecrets = "set-connection-secrets",
            DeleteSecrets = "delete-connection-secrets";

        public const string
            Test = "test-connection",
            TestExisting = "test-existing-connection";

        public const string
            GetPermission = "get-connection-permission",
            SetPermission = "set-connection-permission";

        public const string GetTableFunctionModules = "get-table-function-modules";

        public const string
            RefreshExtractionMetadata = "refresh-extraction-metadata",
            SearchBapis = "search-bapis",
            RetrieveBapi = "retrieve-bapi";

        public const string
            SearchTables = "search-tables",
            RetrieveTable = "retrieve-table";

        public const string
            SearchReports = "search-reports",
            SearchReportsTCode = "search-reports-tcode",
            RetrieveReport = "retrieve-report",
            RetrieveReportTCode = "retrieve-report-tcode",
            GetReportColumns = "get-report-columns";

        public const string StartTransaction = "start-transaction";
    }
}
