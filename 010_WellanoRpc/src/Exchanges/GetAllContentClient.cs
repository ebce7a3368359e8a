/*
 * Client side of a get-all-content exchange: it reads name and content units in pairs and hands
 * each pair to processContent. GetPayloadParsers alternates the name parser and the string parser
 * without end, so the consumer of that sequence sets how many pairs are read. The name is held in
 * CurrentName until its content unit arrives.
 */
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetAllContentClient<T> : IExchange
    where T : ValidPathBase, new()
{
    private readonly string exchangeName;
    private readonly PayloadParser contentNameParser;
    private readonly PayloadParser contentParser;

    private T CurrentName { get; set; }

    public GetAllContentClient(string exchangeName, Action<T, string> processContent)
    {
        this.exchangeName = exchangeName;
        contentNameParser = new PayloadParserPath<T>(s => { CurrentName = s; });
        contentParser = new PayloadParserString(content =>
        {
            processContent(CurrentName, content);
            // Because the name is reset after each pair, content parsed without a preceding name
            // is passed a default value.
            CurrentName = default!;
        });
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
            yield return contentNameParser;
            yield return contentParser;
        }
    }
}
