/*
 * Supplies a NamedJsonStore that keeps ConnectionGeneral values under ValidPath names through the
 * given path mapping.
 */
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
namespace Wellano.Connections;

public class ConnectionGeneralStore : NamedJsonStore<ValidPath, ConnectionGeneral>
{
    public ConnectionGeneralStore(ILog logger, PathMapping<ValidPath> pathMapping) : base(ref logger, ref pathMapping)
    {
    }
}
