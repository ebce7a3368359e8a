/*
 * Client side of an exchange that requests one log of an extraction. It sends the extraction name
 * and the log name as two path units, and passes the string in every reply unit to the supplied
 * callback.
 */
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;
using Wellano.Server.Common;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Get the specified log for an extraction.
/// </summary>
public class GetRunInfoClient : IExchange
{
    readonly PayloadParser logParser;
    readonly ValidPath extractionName;
    readonly ValidLogPath logName;
    readonly string exchangeName;

    public string ExchangeName() => exchangeName;

    public GetRunInfoClient(string exchangeName, ValidPath extractionName, ValidLogPath logName, Action<string> processLog)
    {
        this.exchangeName = exchangeName;
        this.logParser = new PayloadParserString(processLog);
        this.extractionName = extractionName;
        this.logName = logName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        await writer.WritePathAsync(extractionName, cancellationToken);
        await writer.WritePathAsync(logName, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // Yields the same string parser without end, so any number of reply units each reach
        // processLog; whoever pulls from this enumerator must stop on its own.
        while (true)
        {
            yield return logParser;
        }
    }
}
