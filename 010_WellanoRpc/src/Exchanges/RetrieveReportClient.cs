/*
 * Client side of the "retrieve-report" exchange: sends a source and an exact report name, and
 * hands the single reply string to a callback supplied by the caller.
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

public sealed class RetrieveReportClient : IExchange
{
    private readonly string exactReportName;
    private readonly string sourceName;

    private readonly PayloadParser resultParser;

    public RetrieveReportClient(string exactReportName, ValidPath sourceName, Action<string> processRetrievalResult)
    {
        this.exactReportName = exactReportName;
        // The path is converted to its string form once, here, and is later sent with
        // WriteStringAsync, not as a path.
        this.sourceName = sourceName.ToStringPath();

        this.resultParser = new PayloadParserString(processRetrievalResult);
    }

    public string ExchangeName()
    {
        return "retrieve-report";
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Source first, then report name; the matching server lists its own report-name parser
        // after its base class's parsers.
        await writer.WriteStringAsync(sourceName, cancellationToken);
        await writer.WriteStringAsync(exactReportName, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return resultParser;
    }
}
