/*
 * Server counterpart of the "get-version" exchange: it writes our version and turns the peer's
 * single string into a VersionNumber for a callback. Running it requires Privilege.Exchanges.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common.VersionHistory;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;

namespace Wellano.Rpc.Exchanges;

public sealed class GetVersionServer : IServerExchange
{
    private readonly VersionNumber version;
    private readonly PayloadParserString theirVersionParser;

    public GetVersionServer(VersionNumber ourVersion, Action<VersionNumber> processTheirVersion)
    {
        version = ourVersion;
        theirVersionParser = new PayloadParserString(s =>
        {
            try
            {
                // Any parse or callback failure is reported as ProtocolViolationException quoting
                // the received text; only the original message survives.
                processTheirVersion.Invoke(new VersionNumber(s));
            }
            catch (Exception e)
            {
                throw new System.Net.ProtocolViolationException($"Can not parse version '{s}': {e.Message}");
            }
        });
    }


    public string ExchangeName() => "get-version";

    public Privilege RequiredPrivilege() => Privilege.Exchanges;

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => await writer.WriteStringAsync(version.ToString()!, cancellationToken);

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // One parser: exactly one version string is read from the peer.
        yield return theirVersionParser;
    }
}
