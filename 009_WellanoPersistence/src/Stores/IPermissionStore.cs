using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.Stores;

/// <summary>
/// The named store of item permissions.
/// </summary>
public interface IPermissionStore : INamedStore<ValidPath, Permission>
{
}
