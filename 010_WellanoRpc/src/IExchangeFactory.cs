using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Exchanges;

namespace Wellano.Rpc;

/// <summary>
/// Hands out the server exchanges of one area for a connection's access control.
/// </summary>
public interface IExchangeFactory
{
    IEnumerable<IServerExchange> NewServer(AccessControl? accessControl);
}
