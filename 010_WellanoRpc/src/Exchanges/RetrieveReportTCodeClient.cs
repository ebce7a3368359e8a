/*
 * Client side of "retrieve-report-tcode": sends the source as a path and then a tcode, and passes
 * the reply string to the callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class RetrieveReportTCodeClient : IExchange
{
    private readonly string exchangeName;
    private readonly string tcode;
    private readonly ValidPath sourceName;

    private readonly PayloadParser resultParser;

    public RetrieveReportTCodeClient(string tcode, ValidPath sourceName, Action<string> processRetrievalResult)
    {
        // Fixed name; it must equal the one RetrieveReportTCodeServer passes to its base class.
        this.exchangeName = "retrieve-report-tcode";
        this.tcode = tcode;
        this.sourceName = sourceName;

        this.resultParser = new PayloadParserString(processRetrievalResult);
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Unlike RetrieveReportClient, this sends the source through WritePathAsync, not as a
        // plain string.
        await writer.WritePathAsync(sourceName, cancellationToken);
        await writer.WriteStringAsync(tcode, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return resultParser;
    }
}
