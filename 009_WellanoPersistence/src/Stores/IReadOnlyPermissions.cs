/*
 * Exposes a read-only named store that fills caller-supplied Permission objects by ValidPath.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.Stores
{
    public interface IReadOnlyPermissions
    {
        IReadOnlyNamedStore<ValidPath, Permission> Permissions();
    }
}
