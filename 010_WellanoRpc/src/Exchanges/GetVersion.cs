/*
 * Version exchange: it sends our version as a string and hands the peer's single version string,
 * parsed into a VersionNumber, to a callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common.VersionHistory;
using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class GetVersion : IExchange
{
    private readonly VersionNumber version;
    private readonly PayloadParserString theirVersionParser;

    public string ExchangeName() => "get-version";

    public GetVersion(VersionNumber ourVersion, Action<VersionNumber> processVersion)
    {
        version = ourVersion;
        theirVersionParser = new PayloadParserString(s =>
        {
            // Whatever fails, the VersionNumber parse or the callback itself, it becomes a
            // ProtocolViolationException that quotes the raw string; only the original message is
            // kept, not the exception object.
            try
            {
                processVersion.Invoke(new VersionNumber(s));
            }
            catch (Exception e)
            {
                throw new ProtocolViolationException($"Can not parse version '{s}': {e.Message}");
            }
        });
    }


    /// <summary>
    /// The null-forgiving operator assumes VersionNumber.ToString yields text.
    /// </summary>
    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => writer.WriteStringAsync(version.ToString()!, cancellationToken).AsTask();

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return theirVersionParser;
    }
}
