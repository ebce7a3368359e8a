/*
 * Client request that stores secrets for an item. It writes the item path and then the secrets
 * serialized as a JSON string, in that order. It registers no parsers for the reply.
 */
using Wellano.Io;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class SetSecretsClient : IExchange
{
    private readonly ValidPath name;
    private readonly UnprotectedSecrets secrets;
    private readonly string exchangeName;

    public SetSecretsClient(string exchangeName, ValidPath contentName, UnprotectedSecrets secrets)
    {
        this.exchangeName = exchangeName;
        this.name = contentName;
        this.secrets = secrets;
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo: IWrite
    {
        await writer.WritePathAsync(name, cancellationToken);
        await writer.WriteStringAsync(secrets.ToJson(), cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // An empty sequence, so no reply unit is assigned a parser by this exchange.
        yield break;
    }
}
