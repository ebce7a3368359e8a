/*
 * Client side of a get-all-names exchange: it sends no request payload and passes each received
 * path to processName. GetPayloadParsers yields the same path parser without end, so any number of
 * names can arrive, and the consumer of that sequence sets how many are read.
 */
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetAllNamesClient<T> : IExchange
    where T : ValidPathBase, new()
{
    private readonly string exchangeName;
    private readonly PayloadParserPath<T> nameParser;


    public GetAllNamesClient(string exchangeName, Action<T> processName)
    {
        this.exchangeName = exchangeName;
        nameParser = new PayloadParserPath<T>(processName);
    }


    public string ExchangeName() => exchangeName;


    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
    {
        return Task.CompletedTask;
    }

    public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
    {
        while (true)
        {
            yield return nameParser;
        }
    }
}
