/*
 * Client exchange that sends one string under a caller-chosen exchange name and expects no reply.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class SetContentSingleClient : IExchange
{
    private readonly string exchangeName;
    private readonly string contentStr;

    public SetContentSingleClient(string exchangeName, string contentString)
    {
        this.exchangeName = exchangeName;
        contentStr = contentString;
    }

    public string ExchangeName() => exchangeName;

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => await writer.WriteStringAsync(contentStr, cancellationToken);

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // No parsers: the server's reply carries no payload for this client.
        yield break;
    }
}
