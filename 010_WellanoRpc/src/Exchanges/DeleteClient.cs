/*
 * Client side of a delete exchange: it sends one path, the item to delete, under a caller-chosen
 * exchange name, and it reads no reply units, since GetPayloadParsers yields nothing.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges;

public sealed class DeleteClient : IExchange
{
    private readonly string exchangeName;

    private readonly ValidPathBase name;

    public DeleteClient(string exchangeName, ValidPathBase contentName)
    {
        this.exchangeName = exchangeName;
        name = contentName;
    }

    public string ExchangeName() => exchangeName;

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        await writer.WritePathAsync(name, cancellationToken);
    }

    public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
    {
        yield break;
    }
}
