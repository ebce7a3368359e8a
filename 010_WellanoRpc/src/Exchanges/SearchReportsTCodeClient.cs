/*
 * Client side of "search-reports-tcode": sends the source path and then a tcode, and passes the
 * reply string to the callback given at construction.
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

public sealed class SearchReportsTCodeClient : IExchange
{
    private readonly string exchangeName;
    private readonly string tcode;
    private readonly ValidPath sourceName;

    private readonly PayloadParser searchResultParser;

    public SearchReportsTCodeClient(string tcode, ValidPath sourceName, Action<string> processSearchResult)
    {
        // Must equal the name SearchReportsTCodeServer gives its base class.
        this.exchangeName = "search-reports-tcode";
        this.tcode = tcode;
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
        // Path first, tcode second, the order the server expects: its tcode parser comes after its
        // base class's parsers.
        await writer.WritePathAsync(sourceName, cancellationToken);
        await writer.WriteStringAsync(tcode, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return searchResultParser;
    }
}
