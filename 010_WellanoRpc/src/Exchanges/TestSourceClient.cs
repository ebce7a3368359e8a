/*
 * Client side of a source test for a definition sent in full: it sends a password and then the
 * source definition text, and gives the reply string to the callback. The caller supplies the
 * exchange name, so it must match the server's name, such as "test-connection" in
 * TestSourceServer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Rpc.Exchanges;
using Wellano.Rpc.Payload;
using Wellano.Connections;

namespace Wellano.Rpc.Exchanges;

public sealed class TestSourceClient : IExchange
{
    private readonly string exchangeName;
    private readonly string contentString;
    private readonly string password;

    private readonly PayloadParser testResultParser;

    public TestSourceClient(string exchangeName, string contentString, string password, Action<string> processTestResult)
    {
        this.exchangeName = exchangeName;
        this.contentString = contentString;
        this.password = password;

        testResultParser = new PayloadParserString(processTestResult);
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Password before definition, the order in which TestSourceServer lists its two parsers.
        await writer.WriteStringAsync(password, cancellationToken);

        await writer.WriteStringAsync(contentString, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return testResultParser;
    }
}
