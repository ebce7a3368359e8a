/*
 * The writable form of the connection stores, adding creation, separate writes of definition and
 * secrets, and deletion to the read-only interface. CreateAsync stores secrets together with the
 * definition, while CreateNoSecretAsync takes none. WriteDefinitionAsync has no secrets parameter,
 * so a caller changing both parts must also call WriteSecretsAsync.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Extractors.Common;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;

namespace Wellano.Connections
{
    /// <summary>
    /// IStoreGeneral, IStoreNames and IReadOnlyPermissions already come through
    /// IConnectionReadOnlyStores; listing them again changes nothing.
    /// </summary>
    public interface IConnectionStores : IConnectionReadOnlyStores, IStoreGeneral<ConnectionGeneral>, IStoreNames, IReadOnlyPermissions
    {
        Task CreateAsync<TConnection>(ValidPath name, ConnectionGeneral general, TConnection connection, UnprotectedSecrets secrets, CancellationToken cancellationToken) where TConnection : IConnectionDefinition;
        Task CreateNoSecretAsync<TConnection>(ValidPath name, ConnectionGeneral general, TConnection connection, CancellationToken cancellationToken) where TConnection : IConnectionDefinition;

        Task WriteDefinitionAsync(ValidPath name, IConnectionDefinition definition, CancellationToken cancellationToken);
        Task WriteSecretsAsync(ValidPath name, UnprotectedSecrets secrets, CancellationToken cancellationToken);
        Task DeleteAsync(ValidPath name, CancellationToken cancellationToken);
    }
}
