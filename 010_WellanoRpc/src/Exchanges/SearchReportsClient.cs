/*
 * Client side of "search-reports": sends the source path and then a report name pattern, and
 * forwards the reply string to the callback supplied at construction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc;
using Wellano.Rpc.Exchanges;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class SearchReportsClient : IExchange
{
    private readonly string exchangeName;
    private readonly string namePattern;
    private readonly ValidPath sourceName;

    private readonly PayloadParser searchResultParser;

    public SearchReportsClient(string namePattern, ValidPath sourceName, Action<string> processSearchResult)
    {
        // Must equal the name SearchReportsServer gives its base class.
        this.exchangeName = "search-reports";
        this.namePattern = namePattern;
        this.sourceName = sourceName;

        this.searchResultParser = new PayloadParserString(processSearchResult);
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Path before pattern, matching the server, which reads its own pattern payload after its
        // base class's parsers.
        await writer.WritePathAsync(sourceName, cancellationToken);
        await writer.WriteStringAsync(namePattern, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return searchResultParser;
    }
}
