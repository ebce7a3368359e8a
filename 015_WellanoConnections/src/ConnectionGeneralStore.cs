/*
 * A NamedJsonStore with ValidPath keys and ConnectionGeneral values; all its behaviour comes from
 * the base, which gets the logger and path mapping.
 */
using Wellano.Persistence.Stores;
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Connections
{
    public class ConnectionGeneralStore : NamedJsonStore<ValidPath, ConnectionGeneral>
    {
        public ConnectionGeneralStore(ILog logger, PathMapping<ValidPath> pathMapping)
            : base(logger, pathMapping)
        {
        }
    }
}
