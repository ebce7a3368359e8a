using System.Threading;
using System.Threading.Tasks;
using Wellano.Extractors.Common;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;

namespace Wellano.Connections
{
    /// <summary>
    /// Read-only store access; backends load definitions through LoadAsync instead of the read
    /// methods.
    /// </summary>
    public interface IConnectionReadOnlyStores :
        IStoreGeneral<ConnectionGeneral>,
        IStoreNames,
        IReadOnlyPermissions
    {
        /// <summary>
        /// Reads the definition for object <paramref name="name"/>/
        /// </summary>
        /// <remarks>
        /// Intended to be used by GUIs, etc.
        /// Do not use in backends.
        /// </remarks>
        Task ReadDefinitionAsync(ValidPath name, IConnectionDefinition definition, CancellationToken cancellationToken);

        /// <summary>
        /// Reads the secrets for object <paramref name="name"/>.
        /// </summary>
        /// <remarks>
        /// Intended to be used by GUIs, etc.
        /// Do not use in backends.
        /// </remarks>
        Task<UnprotectedSecrets> ReadSecretsAsync(ValidPath name, IConnectionDefinition definition, CancellationToken cancellationToken);

        /// <summary>
        /// Loads definition for <paramref name="name"/>.
        /// </summary>
        /// <remarks>
        /// Intended to be used by backends.
        /// Although definition file does not contain password and token secrets anymore, the call ensures secrets are loaded.!--
        /// </remarks>
        Task<IConnectionDefinition> LoadAsync(ValidPath name, CancellationToken cancellationToken);

        /// <summary>
        /// Gives the registered connection type information.
        /// </summary>
        IConnectionsMetadata Metadata();
    }
}
