/*
 * User stores with general records, names, and direct named-store access.
 */
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Runtime.Core;

public interface IUserStores : IStoreGeneral<User>, IStoreNames
{
    INamedStore<ValidPath, User> General();
}
