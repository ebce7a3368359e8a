/*
 * Server exchange "restart-server": it restarts the named Windows service when asked. It needs
 * Privilege.Server, takes no payload and writes no reply.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;

namespace Wellano.Rpc.Exchanges;

public sealed class RestartServer : IServerExchange
{
    private readonly string serviceName;

    public RestartServer(string serviceName)
    {
        this.serviceName = serviceName;
    }

    public string ExchangeName() => "restart-server";

    public Privilege RequiredPrivilege() => Privilege.Server;

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // An interactive (console) process is not restarted; the request fails with
        // NotImplementedException instead.
        if (System.Environment.UserInteractive)
        {
            throw new System.NotImplementedException("Automatic restart is not implemented for server console.");
        }

        // The controller is disposed when the method returns. The restart call is synchronous, so
        // the returned task is already complete.
        using var sc = new Wellano.Common.Win.ValbetiaServiceController(in serviceName);
        sc.ValbetiaRestart();
        return Task.CompletedTask;
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield break;
    }
}
