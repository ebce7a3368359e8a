/*
 * Server exchange that writes the incoming stream payload to one fixed path under a caller-chosen
 * exchange name. It requires Privilege.Server and writes no reply.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;

namespace Wellano.Rpc.Exchanges;

public sealed class SetContentSingleServer : IServerExchange
{
    private readonly string exchangeName;
    private readonly string path;

    public SetContentSingleServer(in string exchangeName, in string path)
    {
        this.exchangeName = exchangeName;
        this.path = path;
    }

    public string ExchangeName() => exchangeName;

    public Privilege RequiredPrivilege() => Privilege.Server;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // FileMode.Create creates the file or truncates an existing one, so each upload replaces
        // the whole content; the factory delays opening until the payload arrives.
        yield return new PayloadParserStream(() => BinaryStore.OpenWrite(path, FileMode.Create));
    }

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => Task.CompletedTask;
}
