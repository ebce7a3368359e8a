/*
 * Client side of a test on an existing source: sends only the source path and hands the reply
 * string to the callback. The caller supplies the exchange name, so it must match the name the
 * server registers, such as "test-existing-connection" in TestExistingSourceServer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc.Exchanges;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class TestExistingSourceClient : IExchange
{
    private readonly string exchangeName;
    private readonly PayloadParser testInfoParser;

    private readonly ValidPath sourceName;

    public TestExistingSourceClient(string exchangeName, ValidPath sourceName, Action<string> processTestInfo)
    {
        this.exchangeName = exchangeName;
        this.sourceName = sourceName;
        
        testInfoParser = new PayloadParserString(processTestInfo);
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // A single path write; TestExistingSourceServer adds no parsers beyond its base class's.
        return writer.WritePathAsync(sourceName, cancellationToken).AsTask();
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return testInfoParser;
    }
}
