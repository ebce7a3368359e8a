/*
 * Keeps one UsageSystemMetadata object in a JSON file at a fixed path by delegating to
 * SingleJsonStore.
 */
using System.IO;
using System.Threading;
using Wellano.Logging;
using Wellano.Persistence.Infos;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence
{
    public sealed class UsageMetadataStore : IUsageMetadataStore
    {
        private readonly SingleJsonStore<UsageSystemMetadata> store;

        public UsageMetadataStore(ILog logger, string singlePath)
        {
            store = new SingleJsonStore<UsageSystemMetadata>(logger, singlePath);
        }

        public System.Threading.Tasks.Task GetOrCreateAsync(UsageSystemMetadata metadata, CancellationToken cancellationToken) 
        {
            return store.GetOrCreateAsync(metadata, cancellationToken);
        }

        public System.Threading.Tasks.Task StoreAsync(UsageSystemMetadata metadata, CancellationToken cancellationToken)
        {
            // FileMode.Create creates the file or overwrites an existing one, so each store
            // replaces the previous metadata.
            return store.PutAsync(FileMode.Create, metadata, cancellationToken);
        }
    }
}
