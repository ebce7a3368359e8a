using Wellano.Persistence.AccessControl;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// The server side of an exchange; the server checks RequiredPrivilege before the request's units are parsed.
/// </summary>
public interface IServerExchange : IExchange
{
    Privilege RequiredPrivilege();
}
