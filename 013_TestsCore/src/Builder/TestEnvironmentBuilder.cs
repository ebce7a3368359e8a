/*
 * Assembles an in-memory runtime environment for tests from fluent configuration. The `With…`
 * methods, `FullUserSet` and the constructor record settings and child builders in fields, and
 * each call returns the derived builder so calls can be chained. `Build` turns the recorded
 * extraction, connection and run builders into configurable test stores and wires them with the
 * license, crypto store, result cache and a stdio handler into a `RuntimeEnvironment`.
 * `BuildAuthenticated` wraps that environment and can attach a user context from the user stores
 * and server permissions, so configuration must finish before either build method is called.
 */
using Tests.Core.Stores;
using Wellano.Common.VersionHistory;
using Wellano.Connections;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Licensing;
using Wellano.Licensing.Builders;
using Wellano.Logging;
using Wellano.Net.StdioProtocol;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Runtime;
using Wellano.Runtime.Conversion;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultCache;
using Wellano.Runtime.TeltaRa;
using Wellano.Server.Common;
using Wellano.Web;

namespace Tests.Core.Builder;

/// <summary>
/// Abstract class for building test environments.
/// </summary>
/// <typeparam name="T">The derived builder type.</typeparam>
public abstract class TestEnvironmentBuilder<T, TWebSettings> where T : TestEnvironmentBuilder<T, TWebSettings> where TWebSettings : WebGeneralSettings, new()
{
    private readonly List<ExtractionBuilder> extractions = new();
    private readonly List<ConnectionBuilder> connections = new();
    private readonly List<RunBuilder> runs = new();
    /// <summary>
    /// One server builder lives for the whole lifetime of this builder, so repeated `WithServer`
    /// calls all configure the same instance.
    /// </summary>
    private readonly ServerBuilder<TWebSettings> server = new();
    private readonly List<UserBuilder> users = new();
    private bool collectUsageData = false;
    /// <summary>
    /// Until `WithLicenseCheck` replaces it, a `TestLicenseValidator` is used.
    /// </summary>
    private ILicenseValidator licenseValidator = new TestLicenseValidator();
    private RuntimeMode mode = RuntimeMode.Client;
    /// <summary>
    /// Stays null unless `WithLicense` runs, and `BuildLicense` then creates a default license.
    /// </summary>
    private ProductLicenseBuilder? license;
    private LicenseProduct product;
    private IRsaCryptoStore rsaCryptoStore = new NothingRsaCryptoStore();
    private IResultCache? resultCache;
    private ILog? logger;

    public TestEnvironmentBuilder(LicenseProduct lp) => product = lp;

    public T WithLicenseCheck(ILicenseValidator validator)
    {
        licenseValidator = validator;
        // The cast succeeds only when the derived class passes itself as `T`. With any other `T`,
        // the cast throws `InvalidCastException` at run time.
        return (T)this;
    }

    public T WithSecretCryptoStore(IRsaCryptoStore instance)
    {
        rsaCryptoStore = instance;
        return (T)this;
    }

    public T WithUsageDataCollection()
    {
        collectUsageData = true;
        return (T)this;
    }

    public T WithServer(Action<ServerBuilder<TWebSettings>> build)
    {
        build(server);
        return (T)this;
    }

    public T WithExtractions(
        IEnumerable<(ValidPath path, Action<ExtractionBuilder> builder)> builders)
    {
        // Each tuple gets a fresh builder for its path, and its callback configures that builder
        // before it is appended. Calling this again appends more extractions and keeps the earlier
        // ones; duplicate paths are not checked here.
        foreach (var (path, f) in builders)
        {
            var s = new ExtractionBuilder(path);
            f(s);
            extractions.Add(s);
        }

        return (T)this;
    }

    public T WithConnections(
        IEnumerable<(ValidPath path, Action<ConnectionBuilder> builder)> builders)
    {
        foreach (var (path, f) in builders)
        {
            var s = new ConnectionBuilder(path);
            f(s);
            connections.Add(s);
        }

        return (T)this;
    }

    public T WithRuns(IEnumerable<(ValidPath path, Action<RunBuilder>? builder)> builders)
    {
        foreach (var (path, f) in builders)
        {
            var s = new RunBuilder(path);
            // A null callback is allowed here, unlike in the other `With…` collection methods, so
            // a run can be added with only its path.
            f?.Invoke(s);
            runs.Add(s);
        }

        return (T)this;
    }

    public T WithUsers(IEnumerable<(string name, Action<UserBuilder> builder)> build)
    {
        foreach (var (name, f) in build)
        {
            var s = new UserBuilder(name);
            f(s);
            users.Add(s);
        }

        return (T)this;
    }

    public T FullUserSet()
    {
        // Adds six users that are all marked for successful login. Calling this together with
        // `WithUsers` appends to the same list rather than replacing it.
        users.Add(new UserBuilder("locked").Default().LoginSuccess());
        users.Add(new UserBuilder("none").Default().LoginSuccess());
        users.Add(new UserBuilder("read").Default().LoginSuccess());
        users.Add(new UserBuilder("write").Default().LoginSuccess());
        users.Add(new UserBuilder("create").Default().LoginSuccess());
        users.Add(new UserBuilder("admin").Default().LoginSuccess());
        return (T)this;
    }

    public T WithProduct(LicenseProduct p)
    {
        product = p;
        return (T)this;
    }

    /// <summary>
    /// Sets the license for the test environment. If not set, a default license valid for 10 days based on the product will be used.
    /// </summary>
    public T WithLicense(Action<ProductLicenseBuilder> build)
    {
        // Each call discards any earlier license configuration and starts from a new builder.
        license = new ProductLicenseBuilder();
        build(license);
        return (T)this;
    }

    public T WithResultCache(IResultCache cache)
    {
        resultCache = cache;
        return (T)this;
    }

    public T WithLogger(ILog logger)
    {
        this.logger = logger;
        return (T)this;
    }

    #region Build Persistence

    public ExtractionPersistence BuildExtractionStores()
    {
        // `ToArray` runs each extraction builder's `Build` once. Without it, each of the six store
        // `Select`s below would rebuild every extraction when enumerated.
        var d = extractions.Select(static b => b.Build()).ToArray();
        var eDirectoryMapping = new DirectoryMappingStub();
        // Every store is keyed by the same extraction name and given a different loader from that
        // built extraction, so all six stores hold the same set of names.
        var eStore = new ConfigurableTestStore<Extraction>(d.Select(static i => (i.Name, i.LoadGeneral)));
        var dStore = new ConfigurableTestStore<DestinationSettingsBase>(d.Select(static i => (i.Name, i.LoadDestinationSettings)));
        var nStore = new ConfigurableTestStore<IExtractionDefinition>(d.Select(static i => (i.Name, i.LoadSourceDefinition)));
        var pStore = new ConfigurableTestStore<PrimaryKeyTransform>(d.Select(static i => (i.Name, i.LoadPrimaryKeys)));
        var cStore = new ConfigurableTestStore<ColumnsOrderSettings>(d.Select(static i => (i.Name, i.LoadColumnsOrderSettings)));
        var pmStore = new ConfigurableTestStore<Permission>(d.Select(static i => (i.Name, i.LoadPermissions)));

        var r = new ExtractionPersistence(eDirectoryMapping, eStore, dStore, nStore, pStore, cStore, pmStore);
        return r;
    }

    protected UserPersistence BuildUserStores()
    {
        var d = users.Select(static b => b.Build()).ToArray();
        var dirMapping = new DirectoryMappingStub();
        // Users are keyed by a path made from their raw name, the same conversion
        // `BuildAuthenticated` applies to `userName`.
        var generalStore = new ConfigurableTestStore<User>(d.Select(static i => (ValidPath.FromRawName(i.Name), i.GeneralLoader)));
        var credentialsStore = new ConfigurableUserCredentialStore(
            d.Select(static i => (ValidPath.FromRawName(i.Name), i.CredentialLoader)),
            d.Where(static i => i.SuccessfulLogin).Select(static i => ValidPath.FromRawName(i.Name)));

        var up = new UserPersistence(dirMapping, generalStore, credentialsStore);
        return up;
    }

    protected ConnectionPersistence BuildConnectionStores(IConnectionsMetadata metadata)
    {
        var d = connections.Select(static b => b.Build()).ToArray();
        var dirMapping = new DirectoryMappingStub();
        var generalStore = new ConfigurableTestStore<ConnectionGeneral>(d.Select(static i => (i.Name, i.GeneralLoader)));
        var permissionStore = new ConfigurableTestStore<Permission>(d.Select(static i => (i.Name, i.PermissionLoader)));
        var secretStore = new ConfigurableTestStore<ProtectedSecrets>(d.Select(static i => (i.Name, i.SecretsLoader)));
        var definitionStore = new ConfigurableTestStore<IConnectionDefinition>(d.Select(static i => (i.Name, i.DefinitionLoader)));
        // The connection stores get their own `NothingRsaCryptoStore`; the store set through
        // `WithSecretCryptoStore` reaches only the `RuntimeEnvironment` in `Build`.
        var crypto = new NothingRsaCryptoStore();
        var legacyStore = new ConfigurableTestStore<LegacySourcePassword>(d.Select(static i => (i.Name, i.LegacyPasswordLoader)));

        return new ConnectionPersistence(dirMapping,
            metadata,
            generalStore,
            permissionStore,
            secretStore,
            definitionStore,
            crypto,
            legacyStore, new LegacyPasswordCrypto());
    }

    protected IStatisticsStore BuildStatisticsStore()
    {
        // The runs are passed as a deferred `Select`, not an array, so `RunBuilder.Build` runs
        // whenever the statistics store enumerates them.
        var s = new ConfigurableStatisticsStore(runs.Select(static r => r.Build()));
        return s;
    }

    protected ProductLicense BuildLicense()
    {
        // When no license was configured, a development license for the current product is built.
        // Its expiry is computed from the local clock at the moment this method runs.
        var lb = license ?? new ProductLicenseBuilder()
            .WithKind(LicenseKind.Development)
            .WithProduct(product)
            .WithExpirationDate(DateTime.Now.AddDays(10));

        var l = lb.Build(false);
        return l;
    }

    /// <summary>
    /// Each call runs `server.Build()` again on the shared server builder.
    /// </summary>
    protected ServerPersistence<TWebSettings> BuildServerStores() => server.Build();

    #endregion

    #region Build

    public FeatureFlags BuildFeatures() => FeatureFlags.FromRuntimeMode(mode, collectUsageData);

    public RuntimeEnvironment Build(IConnectionsMetadata? connectionsMetadata = null)
    {
        // The default metadata handles just two connection types. Any other type throws
        // `InvalidOperationException` when it is looked up, not when the environment is built.
        connectionsMetadata ??= new ConfigurableConnectionsMetadata(static connectionType => connectionType switch
        {
            ConnectionType.Sap => new SapSourceConnectionInfo(),
            ConnectionType.SapCsvExtract => new CsvDestinationConnectionInfo(),
            _ => throw new InvalidOperationException()
        });

        var log = logger ?? new LogDummy();

        // The log is started before any stores are built, and the same log instance is handed to
        // the message handler and the stdio handler below.
        log.Start(DateTime.Now);
        var stores = BuildExtractionStores();
        var connections = BuildConnectionStores(connectionsMetadata);
        var license = BuildLicense();

        var r = new RuntimeEnvironment(stores, connections, BuildStatisticsStore(), rsaCryptoStore,
            new ConfigurableLegacyPasswordStore(Array.Empty<(ValidPath, Action<LegacySourcePassword>)>()), resultCache,
            licenseValidator, new TestLicenseStore(license),
            new StdioHandler(new MemoryStream(), new MemoryStream(), new MessageHandler(log), log),
            new DummyExtractionLock());

        return r;
    }

    public AuthenticatedEnvironment BuildAuthenticated(IConnectionsMetadata connectionsMetadata, string userName = "")
    {
        // Builds the server stores separately from `Build`; only their permission store is used
        // here, for the user context.
        var sp = server.Build();
        var user = BuildUserStores();
        var r = Build(connectionsMetadata);
        var ae = new AuthenticatedEnvironment(r, new LogDummy(), new VersionNumber(0, 0, 0, 1), FeatureFlags.FromRuntimeMode(RuntimeMode.Client, collectUsageData));

        // With the default empty `userName`, no user context is set. For example, passing
        // `"admin"` after `FullUserSet` creates access control for the path made from `"admin"`.
        if (userName.Length > 0)
        {
            var ac = AccessControl.Custom(ValidPath.FromRawName(userName), user.General(), sp.Permission());
            ae.SetUserContext(ac);
        }

        return ae;
    }

    #endregion
}
