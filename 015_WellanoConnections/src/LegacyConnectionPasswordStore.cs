/*
 * JSON store of LegacySourcePassword entries with ValidPath keys. Beyond the NamedJsonStore base
 * it adds only Delete, which hands the name to the path mapping's Delete.
 */
using Wellano.Connections.Compatibility;
using Wellano.Connections.Source;
using Wellano.Json;
using Wellano.Json.Serializers;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;

namespace Wellano.Connections
{
    public sealed class LegacyConnectionPasswordStore : NamedJsonStore<ValidPath, LegacySourcePassword>
    {
        public LegacyConnectionPasswordStore(ILog logger, PathMapping<ValidPath> pathMapping)
            :base(logger, pathMapping)
        {
        }

        public void Delete(ValidPath name)
        {
            this.PathMapping.Delete(name);
        }
    }
}
