/*
 * Client half of "get-report-columns": it sends a source path and a report definition JSON and
 * passes the single reply string to a callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetReportColumnsClient : IExchange
{
    private readonly string exchangeName;
    private readonly string reportDefinitionJson;
    private readonly ValidPath sourceName;
    private readonly PayloadParser resultParser;

    public GetReportColumnsClient(string reportDefinitionJson, ValidPath sourceName,
        Action<string> processRetrievalResult)
    {
        exchangeName = "get-report-columns";
        this.reportDefinitionJson = reportDefinitionJson;
        this.sourceName = sourceName;
        resultParser = new PayloadParserString(processRetrievalResult);
    }

    public string ExchangeName() => exchangeName;

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Path before JSON: the server reads its base-class parsers first and the definition last.
        await writer.WritePathAsync(sourceName, cancellationToken);
        await writer.WriteStringAsync(reportDefinitionJson, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // Only one parser, so exactly one reply string, the serialized columns, reaches the
        // callback.
        yield return resultParser;
    }
}
