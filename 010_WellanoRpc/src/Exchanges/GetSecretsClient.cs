/*
 * Client side of a request for one item's secrets: it sends the item name as a path unit and, from
 * the reply, parses the single string unit as JSON into Result.
 */
using Wellano.Io;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public class GetSecretsClient : IRpcResultClient<UnprotectedSecrets>
{
    private readonly ValidPath name;
    private readonly string exchangeName;

    public GetSecretsClient(string exchangeName, string contentName)
    {
        this.name = ValidPath.FromRawName(contentName);
        this.exchangeName = exchangeName;
    }
    
    /// <summary>
    /// Stays null until the reply's string unit has been parsed, so read it only after the exchange
    /// has completed.
    /// </summary>
    public UnprotectedSecrets? Result { get; private set; }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo: IWrite
    {
        return writer.WritePathAsync(name, cancellationToken).AsTask();
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return new PayloadParserString(s =>
        {
            Result = s.FromJson<UnprotectedSecrets>();
        });
    }
}
