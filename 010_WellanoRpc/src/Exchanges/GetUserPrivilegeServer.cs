/*
 * Server half of "get-user-privilege": it reports the caller's privilege as its enum name. Only
 * NewAsync can build it, because the constructor is private, so the privilege is fixed once before
 * the exchange runs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;

namespace Wellano.Rpc.Exchanges;

public class GetUserPrivilegeServer : IServerExchange
{
    private readonly Privilege privilege;

    private GetUserPrivilegeServer(Privilege userPrivilege)
    {
        privilege = userPrivilege;
    }

    public string ExchangeName() => "get-user-privilege";

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => writer.WriteStringAsync(privilege.ToString(), cancellationToken).AsTask();

    public IEnumerable<PayloadParser> GetPayloadParsers() => System.Array.Empty<PayloadParser>();

    /// <summary>
    /// Needs Privilege.None, so any connected caller may ask.
    /// </summary>
    public Privilege RequiredPrivilege() => Privilege.None;

    public static async Task<GetUserPrivilegeServer> NewAsync(AccessControl ac,
        CancellationToken cancellationToken)
    {
        // The result of this check, asked with Privilege.None, is the value later written back.
        var privilege = await ac.HasServerPrivilegeAsync(Privilege.None, cancellationToken);
        return new GetUserPrivilegeServer(privilege);
    }
}
