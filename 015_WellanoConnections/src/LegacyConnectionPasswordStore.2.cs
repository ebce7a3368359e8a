/*
 * Stores LegacySourcePassword values as named JSON keyed by ValidPath, and adds removal of an
 * entry by its name.
 */
using Wellano.Connections.Source;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
namespace Wellano.Connections;

public sealed class LegacyConnectionPasswordStore : NamedJsonStore<ValidPath, LegacySourcePassword>
{
    public LegacyConnectionPasswordStore(ILog logger, PathMapping<ValidPath> pathMapping) : base(ref logger, ref pathMapping)
    {
    }

    /// <summary>
    /// Hands the name straight to the inherited PathMapping, which does the removal.
    /// </summary>
    public void Delete(ValidPath name)
    {
        PathMapping.Delete(name);
    }
}
