/*
 * Tests a source described entirely by the request, with no stored source or base class involved.
 * Two string payloads, password then source JSON, are captured by parser callbacks.
 * WriteToOutputAsync reads the JSON into a new R3ConnectionDefinition, runs the test with the
 * password and the caller's optional Windows identity, and writes the result string.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Io;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Rpc;
using Wellano.Rpc.Payload;
using Wellano.Persistence.AccessControl;
using Wellano.Connections;

namespace Wellano.Rpc.Exchanges;

public sealed class TestSourceServer : IServerExchange
{
    private readonly ILog logger;
    private readonly WindowsIdentity? maybeCallerIdentity;

    private string? password;
    private readonly PayloadParserString passwordParser;

    private string? sourceJson;
    private readonly PayloadParserString sourceParser;

    public string ExchangeName()
    {
        return "test-connection";
    }

    public TestSourceServer(ILog logger, WindowsIdentity? maybeCallerIdentity)
    {
        this.logger = logger;
        this.maybeCallerIdentity = maybeCallerIdentity;

        passwordParser = new PayloadParserString(s => this.password = s);
        sourceParser = new PayloadParserString(json => sourceJson = json);
    }


    /// <summary>
    /// Callers need the Test privilege for this exchange.
    /// </summary>
    public Privilege RequiredPrivilege()
    {
        return Privilege.Test;
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return passwordParser;
        yield return sourceParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        var source = new R3ConnectionDefinition();
        // A missing source payload throws here, before the password is checked.
        JsonReader.ReadJson(source, sourceJson ?? throw new InvalidOperationException());
        // Each field is nulled once it has been used, so a second call on the same instance throws
        // InvalidOperationException and does not repeat the test.
        sourceJson = null;

        var result = R3ConnectorServerWindows.Test(logger, source, password ?? throw new InvalidOperationException(), maybeCallerIdentity);
        password = null;

        await writer.WriteStringAsync(result, cancellationToken);
    }
}
