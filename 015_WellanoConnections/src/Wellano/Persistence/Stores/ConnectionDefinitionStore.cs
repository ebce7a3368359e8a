/*
 * Named JSON store for connection definitions with ValidPath keys that also serves as
 * IConnectionDefinitionStore. It only forwards the logger and path mapping to NamedJsonStore, so
 * all reading and writing comes from the base class.
 */
using System.Runtime.Versioning;
using Wellano.Connections.Compatibility;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Json.Serializers;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Io;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores
{
    public sealed class ConnectionDefinitionStore : NamedJsonStore<ValidPath, IConnectionDefinition>, IConnectionDefinitionStore
    {
        public ConnectionDefinitionStore(ILog logger, PathMapping<ValidPath> pathMapping)
            : base(logger, pathMapping)
        {
        }
    }
}
