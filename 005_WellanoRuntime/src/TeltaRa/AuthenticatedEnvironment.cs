/*
 * Wraps a RuntimeEnvironment and adds a mutable per-session user context. Store accessors, stdio
 * registration, licensing, cache and statistics are delegated to the inner environment. Most
 * connection and extraction operations first run a privilege check through extension methods
 * called on this instance. Create and delete operations demand Write, and the guarded loads demand
 * Read. Existing named items are checked at server level and against the item's own permissions,
 * while new items are checked only at server level. The access control is set with SetUserContext
 * and dropped with ClearUserContext.
 */
using ERPConnect;
using Wellano.Connections;
using Wellano.Connections.Source;
using Wellano.Persistence.AccessControl;
using Wellano.Common.VersionHistory;
using Wellano.Extractors.Common;
using Wellano.Net.StdioProtocol;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Core;
using Wellano.Runtime.Extensions;
using Wellano.Server.Common;

namespace Wellano.Runtime.TeltaRa;

public class AuthenticatedEnvironment
    : IEnvironmentProvider<RuntimeEnvironment>,
      IUserContextProvider,
      IEnvironment,
      IExtractionProvider,
      ICryptoProvider,
      IConnectionProvider,
      ILegacySourcePasswordsSupport,
      ICacheProvider,
      IExtractionCancellationRegister,
      IStatisticsProvider,
      ILicenseProvider,
      ILogProvider,
      IFeatureFlags
{
    private readonly RuntimeEnvironment inner;

    /// <summary>
    /// Null until SetUserContext is called and again after ClearUserContext; UserContext returns it
    /// unchanged.
    /// </summary>
    private IAccessControl? accessControl;
    private readonly Logging.ILog log;
    private readonly FeatureFlags features;

    /// <summary>
    /// Throws when the inner environment has no stdio handler, whereas UnregisterAsync and
    /// TryRegisterAsync quietly tolerate its absence.
    /// </summary>
    public StdioHandler StdioHandler =>
        inner.stdioHandler
        ?? throw new InvalidOperationException("No stdio support.");

    public IExtractionLock ExtractionLock => inner.extractionLock;
    public VersionNumber ServerVersion { get; }

    public FeatureFlags Features() => features;

    public AuthenticatedEnvironment(
        RuntimeEnvironment env,
        Logging.ILog log,
        VersionNumber serverVersion,
        FeatureFlags features
    )
    {
        this.log = log;
        ServerVersion = serverVersion;
        inner = env;
        this.features = features;
    }

    public Logging.ILog Log() => log;
    public RuntimeEnvironment Inner() => inner;
    public IAccessControl? UserContext() => accessControl;

    public void ClearUserContext()
    {
        accessControl = null;
    }

    public void SetUserContext(IAccessControl ac) => accessControl = ac;

    public async Task DeleteConnectionAsync(
        ValidPath name,
        CancellationToken cancellationToken
    )
    {
        // The check runs before the delete, so a caller lacking Write on the server or on this
        // connection leaves the store untouched.
        await this.AssertServerAndItemPrivilegeAsync(
            Privilege.Write,
            name,
            Connections().Permissions(),
            cancellationToken
        );
        await Connections().DeleteAsync(name, cancellationToken);
    }

    public async Task DeleteExtractionAsync(
        ValidPath name,
        CancellationToken cancellationToken
    )
    {
        await this.AssertServerAndItemPrivilegeAsync(
            Privilege.Write,
            name,
            Extractions().Permissions(),
            cancellationToken
        );
        await Extractions().DeleteAsync(name, cancellationToken);
    }

    public async Task CreateConnectionNoSecretAsync<TConnection>(
        ValidPath name,
        TConnection connection,
        ConnectionType type,
        CancellationToken cancellationToken
    )
        where TConnection : IConnectionDefinition
    {
        // Only server-level Write is checked here, since the connection does not exist yet and has
        // no item permissions of its own.
        await this.AssertServerPrivilegeAsync(Privilege.Write, cancellationToken);

        // One AccessInfo value stamps both Created and LastChange, so a new connection starts with
        // the two equal.
        var access = AccessInfo.Default();
        ConnectionGeneral general =
            new()
            {
                ConnectionType = type,
                Created = access,
                LastChange = access,
            };

        // Unlike CreateConnectionAsync, no secrets are handed to the store.
        await Connections().CreateNoSecretAsync(name, general, connection, cancellationToken);
    }

    public async Task CreateConnectionAsync<TConnection>(
        ValidPath name,
        TConnection connection,
        UnprotectedSecrets secrets,
        ConnectionType type,
        CancellationToken cancellationToken
    )
        where TConnection : IConnectionDefinition
    {
        await this.AssertServerPrivilegeAsync(Privilege.Write, cancellationToken);

        var access = AccessInfo.Default();
        ConnectionGeneral general =
            new()
            {
                ConnectionType = type,
                Created = access,
                LastChange = access,
            };

        await Connections().CreateAsync(name, general, connection, secrets, cancellationToken);
    }

    public async Task<R3Connection> OpenSapConnectionAsync(
        ValidPath name,
        CancellationToken cancellationToken
    )
    {
        await this.AssertServerAndItemPrivilegeAsync(
            Privilege.Read,
            name,
            Connections().Permissions(),
            cancellationToken
        );

        var conn = await Connections().LoadAsync(name, cancellationToken);
        // The cast throws InvalidCastException if the stored connection is not an R3 definition.
        var r3conn = (R3ConnectionDefinition)conn;
        var plaintext = await Connections()
            .ReadSecretsAsync(name, r3conn, cancellationToken);

        // The password comes from the secrets read separately from the store, not from the loaded
        // definition.
        var con = r3conn.CreateR3Connection(plaintext.Password);
        // Returned already open, so the caller is responsible for the connection from here on.
        con.Open();

        return con;
    }

    /// <summary>
    /// Performs no privilege check of its own, and the cast throws if the stored definition is not
    /// a TCon.
    /// </summary>
    private async Task<TCon> LoadConnectionAsync<TCon>(
        ValidPath name,
        CancellationToken cancellationToken
    )
        where TCon : IConnectionDefinition => (TCon)(await Connections().LoadAsync(name, cancellationToken))!;

    public async Task<IDestinationDefinition> LoadDestinationAsync(
        ValidPath name,
        CancellationToken cancellationToken
    )
    {
        // Unlike LoadSourceAsync, no privilege check is made before loading.
        var conn = await LoadConnectionAsync<IDestinationDefinition>(name, cancellationToken);

        // Secrets are read and injected only for definitions implementing IHasSecrets; all others
        // are returned exactly as loaded.
        if (conn is IHasSecrets withSecrets)
        {
            var pw = await Connections().ReadSecretsAsync(name, conn, cancellationToken);

            withSecrets.SetSecrets(pw);
        }

        return conn;
    }

    public async Task<Extraction> LoadExtractionAsync(
        ValidPath name,
        CancellationToken cancellationToken
    )
    {
        await this.AssertServerAndItemPrivilegeAsync(
            Privilege.Read,
            name,
            Extractions().Permissions(),
            cancellationToken
        );

        // Returns only the general extraction record; the type-specific definition is filled
        // separately by LoadExtractionDefinitionAsync.
        return await Extractions().ReadGeneralAsync(name, cancellationToken);
    }

    public async Task<TSource> LoadSourceAsync<TSource>(
        ValidPath name,
        CancellationToken cancellationToken
    )
        where TSource : IConnectionDefinition
    {
        await this.AssertServerAndItemPrivilegeAsync(
            Privilege.Read,
            name,
            Connections().Permissions(),
            cancellationToken
        );

        return await LoadConnectionAsync<TSource>(name, cancellationToken);
    }

    /// <summary>
    /// Fills the caller's definition object in place and performs no privilege check.
    /// </summary>
    public async Task LoadExtractionDefinitionAsync(
        ValidPath name,
        IExtractionDefinition definition,
        CancellationToken cancellationToken
    ) => await Extractions().ReadDefinitionAsync(name, definition, cancellationToken);

    /// <summary>
    /// Without a stdio handler there is nothing to unregister, so an already completed task is
    /// returned.
    /// </summary>
    public Task UnregisterAsync(DateTime timestamp) =>
        Inner().stdioHandler?.UnregisterAsync(timestamp) ?? Task.CompletedTask;

    /// <summary>
    /// Without a stdio handler the caller's own token comes back, so cancellation then follows
    /// currentScope alone.
    /// </summary>
    public Task<CancellationToken> TryRegisterAsync(
        DateTime timestamp,
        ValidPath name,
        CancellationToken currentScope
    ) =>
        Inner().stdioHandler?.TryRegisterAsync(timestamp, name, currentScope)
        ?? Task.FromResult(currentScope);

    public Persistence.Monitoring.IStatisticsStore Statistics() => Inner().Statistics();

    public IExtractionStores Extractions() => Inner().Extractions();

    public ResultCache.IResultCache ResultCache() => Inner().ResultCache();

    public Licensing.ILicenseValidator LicenseValidator() => Inner().LicenseValidator();

    public IStore<Licensing.ProductLicense> Licenses() => Inner().Licenses();

    public IConnectionStores Connections() => Inner().Connections();

    public IRsaCryptoStore Crypto() => Inner().Crypto();

    public INamedStore<ValidPath, LegacySourcePassword> LegacySourcePasswordStore => Inner().LegacySourcePasswordStore;
}
