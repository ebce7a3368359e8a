/*
 * Implements IConnectionDefinitionStore with a NamedJsonStore of IConnectionDefinition values
 * keyed by ValidPath, adding no members of its own.
 */
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
namespace Wellano.Persistence.Stores;

public sealed class ConnectionDefinitionStore : NamedJsonStore<ValidPath, IConnectionDefinition>, IConnectionDefinitionStore
{
    public ConnectionDefinitionStore(ILog logger, PathMappings.PathMapping<ValidPath> pathMapping) : base(ref logger, ref pathMapping)
    {
    }
}
