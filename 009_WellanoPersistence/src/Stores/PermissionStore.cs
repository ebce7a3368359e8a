/*
 * Stores Permission objects as JSON files named by ValidPath, using NamedJsonStore for every read,
 * write and delete.
 */
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores;

public sealed class PermissionStore :
    NamedJsonStore<ValidPath, Permission>,
    IPermissionStore
{
    public PermissionStore(in ILog logger, in PathMapping<ValidPath> pathMapping) : base(in logger, in pathMapping)
    {
    }
}
