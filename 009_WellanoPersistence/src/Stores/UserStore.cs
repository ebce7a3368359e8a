/*
 * Stores User objects as JSON files named by ValidPath through NamedJsonStore.
 */
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores;

public sealed class UserStore : NamedJsonStore<ValidPath, User>
{
    public UserStore(in ILog logger, in PathMapping<ValidPath> pathMapping) : base(in logger, in pathMapping)
    {
    }
}
