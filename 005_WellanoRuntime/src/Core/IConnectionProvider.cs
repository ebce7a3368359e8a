/*
 * Exposes the connection stores to the runtime environment.
 */
using Wellano.Connections;

namespace Wellano.Runtime.Core;

public interface IConnectionProvider
{
    IConnectionStores Connections();
}
