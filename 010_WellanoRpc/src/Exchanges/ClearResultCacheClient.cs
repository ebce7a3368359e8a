/*
 * Client side of the result-cache clearing exchange. It is identified by the ClearResultCache
 * name, writes the extraction path as its payload and registers no payload parsers.
 */
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public class ClearResultCacheClient : IExchange
{
    private readonly ValidPath name;

    public string ExchangeName()
    {
        return ExtractionExchangesBase.Names.ClearResultCache;
    }

    public ClearResultCacheClient(ValidPath extractionName)
    {
        name = extractionName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // The path is the only value written.
        await writer.WritePathAsync(name, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield break;
    }
}
