/*
 * Client side of an exchange that uploads content under a name. It sends the name as a path unit
 * followed by the data as one chunked unit, and expects no reply payload.
 */
using Wellano.Io;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;
using Wellano.Common;
using Wellano.Common.Encoding;
using Wellano.Server.Common;

namespace Wellano.Rpc.Exchanges;

public sealed class SetContentClient : IExchange
{
    readonly string exchangeName;
    readonly ValidPathBase contentName;
    /// <summary>
    /// Stored as given; the chunks are first read when WriteToOutputAsync hands them to the writer.
    /// </summary>
    readonly IEnumerable<ReadOnlyMemory<byte>> data;

    public string ExchangeName() => exchangeName;


    public SetContentClient(
        string exchangeName,
        ValidPathBase contentName,
        IEnumerable<ReadOnlyMemory<byte>> contentChunks)
    {
        this.exchangeName = exchangeName;
        this.contentName = contentName;
        this.data = contentChunks;
    }

    /// <summary>
    /// Convenience overload that encodes the string as UTF-8 with no byte-order mark into a single
    /// chunk, so "abc" becomes one chunk of three bytes.
    /// </summary>
    public SetContentClient(
        string exchangeName,
        ValidPathBase contentName,
        string contentString)
        : this(exchangeName, contentName, [Utf8NoPreamble.Instance.GetBytes(contentString).AsMemory()])
    {
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        await writer.WritePathAsync(contentName, cancellationToken);
        await writer.WriteUnitChunkedAsync(data, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield break;
    }
}
