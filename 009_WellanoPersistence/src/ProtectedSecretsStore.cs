/*
 * Stores ProtectedSecrets as named JSON entries keyed by ValidPath, with all behavior coming from
 * NamedJsonStore; the constructor only hands on the logger and path mapping.
 */
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence
{
    public sealed class ProtectedSecretsStore : NamedJsonStore<ValidPath, ProtectedSecrets>, IProtectedSecretsStore
    {
        public ProtectedSecretsStore(ILog logger, PathMapping<ValidPath> pathMapping) : base(logger, pathMapping)
        {
        }
    }
}
