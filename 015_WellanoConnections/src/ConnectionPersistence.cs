/*
 * Stores each named connection as separate entries in several named stores: general metadata,
 * definition, RSA-protected secrets and permissions. Writes, loads and deletes span these stores
 * together. Creation puts general, then definition, then secrets, using FileMode.CreateNew, while
 * the Write methods replace entries using FileMode.Create. Loading reads the general entry first,
 * because its ConnectionType decides which empty definition object is created and filled. Reading
 * secrets moves older layouts into the secrets store as it finds them: first a legacy source
 * password, then secrets held inside the definition.
 */
using Wellano.Extractors.Common;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Connections.Source;
using Wellano.Persistence;

namespace Wellano.Connections
{
    /// <summary>
    /// Implements the content model for the %XTRACTSERVER%/connections directory.
    /// </summary>
    public class ConnectionPersistence
        : IConnectionStores
        , IConnectionReadOnlyStores
        , IStoreGeneral<ConnectionGeneral>
        , IStoreNames
        , IReadOnlyPermissions
    {

        /// <summary>
        /// Used only by DeleteAsync, which removes the connection's directory after every store has
        /// deleted its entry.
        /// </summary>
        private readonly IDirectoryPathMapping rootDir;
        /// <summary>
        /// Maps a ConnectionType to the info that creates an empty definition object for LoadAsync.
        /// </summary>
        private readonly IConnectionsMetadata metadata;
        /// <summary>
        /// Opened for each secrets operation and disposed at its end. Every ProtectedSecrets built
        /// here uses the crypto obtained from it.
        /// </summary>
        private readonly IRsaCryptoStore rsaCryptoStore;

        /// <summary>
        /// Holds passwords in the legacy format. ReadSecretsAsync migrates and then removes them,
        /// and DeleteAsync also removes them.
        /// </summary>
        private readonly INamedStore<ValidPath, LegacySourcePassword> sourcePasswordStore;
        private readonly ILegacyPasswordCrypto legacyPasswordCrypto;

        /// <inheritdoc/>
        public INamedStore<ValidPath, ConnectionGeneral> General { get; init; }
        /// <inheritdoc/>
        public INamedStore<ValidPath, Permission> Permission { get; init; }
        /// <inheritdoc/>
        public INamedStore<ValidPath, ProtectedSecrets> Secrets { get; init; }
        /// <inheritdoc/>
        public INamedStore<ValidPath, IConnectionDefinition> Definition { get; init; }

        /// <inheritdoc cref="ConnectionPersistence"/>
        public ConnectionPersistence(
              IDirectoryPathMapping rootDir,
              IConnectionsMetadata metadata,
              INamedStore<ValidPath, ConnectionGeneral> general,
              INamedStore<ValidPath, Permission> permission,
              INamedStore<ValidPath, ProtectedSecrets> secrets,
              INamedStore<ValidPath, IConnectionDefinition> definition,
              IRsaCryptoStore rsaCryptoStore,
              INamedStore<ValidPath, LegacySourcePassword> sourcePasswordStore,
              ILegacyPasswordCrypto legacyPasswordCrypto)
        {
            // Arguments are stored as given, without null checks.
            this.rootDir           = rootDir;
            this.General           = general;
            this.Permission        = permission;
            this.Secrets           = secrets;
            this.Definition        = definition;
            this.metadata          = metadata;
            this.rsaCryptoStore    = rsaCryptoStore;
            this.sourcePasswordStore = sourcePasswordStore;
            this.legacyPasswordCrypto = legacyPasswordCrypto;
        }

        /// <inheritdoc/>
        public IEnumerable<ValidPath> Names()
            => this.General.ListNames();

        #region Data access methods

        /// <inheritdoc/>
        public async Task CreateAsync<TConnection>(
              ValidPath name
            , ConnectionGeneral general
            , TConnection connection
            , UnprotectedSecrets secrets
            , CancellationToken cancellationToken
            ) where TConnection : IConnectionDefinition
        {
            // The puts run one after another with no rollback. If a later put fails, the entries
            // already written stay in place.
            await this.General.PutAsync(name, FileMode.CreateNew, general, cancellationToken);

            await this.Definition.PutAsync(name, FileMode.CreateNew, connection, cancellationToken);

            // The crypto is opened only after the plain entries are written, and it is disposed
            // once the secrets are protected.
            using (IRsaCrypto crypto = await this.rsaCryptoStore.OpenAsync())
            {
                await this.Secrets.PutAsync(
                    name, FileMode.CreateNew,
                    new ProtectedSecrets(crypto, secrets),
                    cancellationToken);
            }
        }

        /// <inheritdoc/>
        public async Task CreateNoSecretAsync<TConnection>(
              ValidPath name
            , ConnectionGeneral general
            , TConnection connection
            , CancellationToken cancellationToken
            ) where TConnection : IConnectionDefinition
        {
            // No secrets entry is written here, so a later ReadSecretsAsync falls through to the
            // legacy-password and definition checks.
            await this.General.PutAsync(name, FileMode.CreateNew, general, cancellationToken);

            await this.Definition.PutAsync(name, FileMode.CreateNew, connection, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task WriteDefinitionAsync(
              ValidPath name
            , IConnectionDefinition definition
            , CancellationToken cancellationToken
            )
        {
            // Create replaces any existing definition. The general, secrets and permission entries
            // are left as they are.
            await this.Definition.PutAsync(name, FileMode.Create, definition, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task WriteSecretsAsync(ValidPath name, UnprotectedSecrets secrets, CancellationToken cancellationToken)
        {
            using (IRsaCrypto crypto = await this.rsaCryptoStore.OpenAsync())
            {
                await this.Secrets.PutAsync(
                    name
                    , FileMode.Create
                    , new ProtectedSecrets(crypto, secrets)
                    , cancellationToken);
            }
        }

        /// <inheritdoc/>
        public Task<ConnectionGeneral> ReadGeneralAsync(ValidPath name, CancellationToken cancellationToken)
            => this.General.ReadAsync(name, cancellationToken);


        /// <inheritdoc/>
        public async Task ReadDefinitionAsync(ValidPath name, IConnectionDefinition definition, CancellationToken cancellationToken)
        {
            // The definition object passed in is filled in place.
            await this.Definition.GetAsync(name, definition, cancellationToken);
        }


        /// <inheritdoc/>
        public async Task DeleteAsync(ValidPath name, CancellationToken cancellationToken)
        {
            // Every store deletes its entry before the directory itself is removed.
            await this.General.DeleteAsync(name, cancellationToken);
            await this.Definition.DeleteAsync(name, cancellationToken);
            await this.Secrets.DeleteAsync(name, cancellationToken);
            await this.Permission.DeleteAsync(name, cancellationToken);

            // Deleting the legacy password as well keeps a later connection with the same name
            // from migrating a stale password.
            await this.sourcePasswordStore.DeleteAsync(name, cancellationToken);

            this.rootDir.Delete(name);
        }

        /// <inheritdoc/>
        public async Task<UnprotectedSecrets> ReadSecretsAsync(
            ValidPath name,
            IConnectionDefinition definition,
            CancellationToken cancellationToken)
        {
            // Sources are tried in order: the secrets store, then the legacy password store, then
            // the definition. The first one that yields secrets wins.
            using (IRsaCrypto crypto = await this.rsaCryptoStore.OpenAsync())
            {
                // TryGetAsync fills this object in place. If nothing is found, its unfilled
                // UnprotectedSecrets becomes the container for a migrated password or the fallback
                // result.
                ProtectedSecrets secrets = new ProtectedSecrets(crypto);
                if (await this.Secrets.TryGetAsync(name, secrets, cancellationToken))
                {
                    return secrets.UnprotectedSecrets;
                }

                // connection may have a legacy source password
                LegacySourcePassword legacySourcePassword = new LegacySourcePassword(crypto, this.legacyPasswordCrypto);
                if (await this.sourcePasswordStore.TryGetAsync(name, legacySourcePassword, cancellationToken))
                {
                    // A null legacy password is stored as an empty string.
                    secrets.UnprotectedSecrets.Password = legacySourcePassword.Password ?? string.Empty;
                    // The password is saved to the secrets store before the legacy entry is
                    // deleted. If the put throws, the legacy entry is still there for the next
                    // read.
                    await this.Secrets.PutAsync(name, FileMode.Create, secrets, cancellationToken);
                    await this.sourcePasswordStore.DeleteAsync(name, cancellationToken);

                    return secrets.UnprotectedSecrets;
                }

                // connection may have secrets in definition
                if (definition is IHasSecrets hasSecrets)
                {
                    UnprotectedSecrets existingSecrets = hasSecrets.GetSecrets();
                    // Empty secrets from the definition are not migrated, and execution falls
                    // through to the fallback return.
                    if (existingSecrets.Any())
                    {
                        try
                        {
                            // The definition is rewritten only after the secrets put succeeds.
                            await this.Secrets.PutAsync(
                                name,
                                FileMode.CreateNew,
                                new ProtectedSecrets(crypto, existingSecrets),
                                cancellationToken);
                            await this.Definition.PutAsync(name, FileMode.Create, definition, cancellationToken);
                        }
                        catch (IOException ex) when (ex.HResult == -2147024816) // file already exists
                        {
                        }

                        return existingSecrets;
                    }
                }
                // Reached when no source yields secrets. It returns the UnprotectedSecrets of the
                // ProtectedSecrets that was never filled.
                return secrets.UnprotectedSecrets;
            }
       }

        /// <inheritdoc/>
        public async Task<IConnectionDefinition> LoadAsync(ValidPath name, CancellationToken cancellationToken)
        {
            ConnectionGeneral general = await this.ReadGeneralAsync(name, cancellationToken);

            // A general entry with no stored type yields the enum default here, so that type's
            // definition kind is created.
            IConnectionDefinition definition = this.metadata.GetInfo(general.ConnectionType).NewDefinition();

            // The definition is filled in place, then returned.
            await this.ReadDefinitionAsync(name, definition, cancellationToken);

            return definition;
        }

        /// <inheritdoc/>
        public IConnectionsMetadata Metadata()
            => this.metadata;

        /// <inheritdoc/>
        public IReadOnlyNamedStore<ValidPath, Permission> Permissions()
            => this.Permission;

        #endregion

    }
}
