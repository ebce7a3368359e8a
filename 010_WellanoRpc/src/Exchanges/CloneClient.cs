/*
 * Client side of a clone exchange: it sends the source path and then the target path, in the same
 * order the server's parsers read them, and it expects no reply units, since GetPayloadParsers
 * yields nothing.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges;

public class CloneClient : IExchange
{
    private readonly string exchangeName;
    private readonly ValidPath oldName;
    private readonly ValidPath newName;

    public CloneClient(string exchangeName, ValidPath name, ValidPath newName)
    {
        this.exchangeName = exchangeName;
        oldName = name;
        this.newName = newName;
    }

    public string ExchangeName() => exchangeName;

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        await writer.WritePathAsync(oldName, cancellationToken);
        await writer.WritePathAsync(newName, cancellationToken);
    }

    public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
    {
        yield break;
    }
}
