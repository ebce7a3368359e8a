/*
 * Exposes the user stores to the runtime environment.
 */
namespace Wellano.Runtime.Core;

public interface IUserProvider
{
    IUserStores Users();
}
