using Wellano.Common;
using Wellano.Io;
using Wellano.Json;
using Wellano.Persistence.Core;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace Wellano.Rpc;

/// <summary>
///     <para>Writes the RPC payload to a given IO channel.</para>
///     <para>The payload needs to look like :</para>
///     <list type="bullet">
///         <item>Message starts with Start of Text character</item>
///         <item>Unit starts with Unit Separator character</item>
///         <item>Error marks the current Unit as an error and starts the error JSON payload with Negative Acknowledge</item>
///         <item>Message ends with End of Text character</item>
///     </list>
///     <para>
///         Please note that this class is more efficient because it does NOT call the EnsureChannelIsConnectedAsync
///         before sending
///         the data. The original assumption was that a channel could either be used in a streaming protocol which it
///         exchanges
///         a whole bunch of messages or in a I/O-channel. This has changed.
///     </para>
/// </summary>
/// <typeparam name="TIo">
/// A class which implements the <see cref="IWrite"/> interface. This will almost be a <see cref="IValbetiaChannel"/>.
/// </typeparam>
public class RpcUnitWriter<TIo> where TIo : IWrite
{
    private readonly TIo inner;
    /// <summary>
    /// Reused by every WritePathAsync call, so writes on one instance must not overlap.
    /// </summary>
    private readonly StringBuilder sb;
    private readonly StringWriter sw;

    public RpcUnitWriter(TIo inner)
    {
        this.inner = inner;
        sb = new StringBuilder(64);
        sw = new StringWriter(sb);
    }

    /// <summary>
    /// A unit separator with no payload after it forms an empty unit.
    /// </summary>
    public ValueTask WriteEmptyAsync(CancellationToken cancellationToken)
    {
        return inner.WriteByteAsync((byte)Separator.UnitSeparator, cancellationToken);
    }

    public async ValueTask WritePathAsync<T>(T path, CancellationToken cancellationToken) where T : ValidPathBase
    {
        // Cleared first so text from the previous path is not sent again. Flush moves the writer's
        // output into sb.
        sb.Clear();
        var writer = new JsonWriter(sw);
        path.WriteJson(writer);
        sw.Flush();
        // Without a preamble, so no byte order mark ends up in the unit.
        ReadOnlyMemory<byte> buf = Common.Encoding.Utf8NoPreamble.Instance.GetBytes(sb.ToString());
        await CheckedWriteInternalAsync(buf, cancellationToken);
    }

    public async ValueTask WriteStringAsync(string s, CancellationToken cancellationToken)
    {
        ReadOnlyMemory<byte> buf = Common.Encoding.Utf8NoPreamble.Instance.GetBytes(s);
        await CheckedWriteInternalAsync(buf, cancellationToken);
    }

    /// <summary>
    /// Write the given chunks into a single unit.
    /// If the given data contains any characters which are used by RPC to mark unit or
    /// message boundaries, exceptions such as <see cref="FormatException"/> will be thrown.
    ///
    /// The maximum unit size depends on the underlying transport mechanism and may be silently truncated.
    ///
    /// Payload data must be encoded using <see cref="Common.Encoding.Utf8NoPreamble"/> to guarantee cross-platform
    /// compatibility.
    /// </summary>
    /// <param name="chunks">A list of chunks. Please see above for specification.</param>
    /// <param name="cancellationToken">Cancellation token object.</param>
    public async ValueTask WriteUnitChunkedAsync(IEnumerable<ReadOnlyMemory<byte>> chunks, CancellationToken cancellationToken)
    {
        // The separator goes out before any chunk is checked. If a later chunk is rejected, the
        // separator and earlier chunks have already been written.
        await inner.WriteByteAsync((byte)Separator.UnitSeparator, cancellationToken);
        foreach (var chunk in chunks)
        {
            CheckPayload(chunk.Span);
            // hack the WriteAsync so that we can simply pass to the underlying connection. No need for double buffering.
            await inner.WriteAsync(chunk, cancellationToken);
        }
    }

    public async ValueTask WriteUnitChunkedAsync(IAsyncEnumerable<ReadOnlyMemory<byte>> chunks, CancellationToken cancellationToken)
    {
        await inner.WriteByteAsync((byte)Separator.UnitSeparator, cancellationToken);
        var enumerator = chunks.WithCancellation(cancellationToken).GetAsyncEnumerator();
        try
        {
            while (await enumerator.MoveNextAsync())
            {
                var chunk = enumerator.Current;
                CheckPayload(chunk.Span);
                await inner.WriteAsync(chunk, cancellationToken);
            }
        }
        finally
        {
            await enumerator.DisposeAsync();
        }
    }

    /// <summary>
    /// Each chunk becomes a unit of its own, unlike WriteUnitChunkedAsync, which puts all chunks
    /// into one unit.
    /// </summary>
    public async ValueTask WriteChunkedAsync(IEnumerable<ReadOnlyMemory<byte>> chunks, CancellationToken cancellationToken)
    {
        foreach (var chunk in chunks)
        {
            await CheckedWriteInternalAsync(chunk, cancellationToken);
        }
    }

    /// <summary>
    /// Writes "End of Text" indicator and end the I/O machinery.
    /// </summary>
    /// <param name="cancellationToken"></param>
    public async ValueTask CloseAsync(CancellationToken cancellationToken)
    {
        // Checked up front so no EndOfText is written once cancellation has been requested.
        cancellationToken.ThrowIfCancellationRequested();
        await inner.WriteByteAsync((byte)Separator.EndOfText, cancellationToken);
    }

    private async ValueTask CheckedWriteInternalAsync(ReadOnlyMemory<byte> buf, CancellationToken cancellationToken)
    {
        // The check comes first, so a rejected buffer writes nothing, not even the separator.
        CheckPayload(buf.Span);
        await inner.WriteByteAsync((byte)Separator.UnitSeparator, cancellationToken);
        // hack the WriteAsync so that we can simply pass to the underlying connection. No need for double buffering.
        await inner.WriteAsync(buf, cancellationToken);
    }

    /// <summary>
    /// <para>Checks whether payload contains RPC data separators, which are not allowed.</para>
    /// <para>Uses Span API for efficiency</para>
    /// </summary>
    /// <param name="payload">ReadOnlySpan of the payload to check</param>
    /// <exception cref="FormatException">If any separator is found.</exception>
    private static void CheckPayload(ReadOnlySpan<byte> payload)
    {
        // Any of the four framing bytes would be read as structure by the receiver. An empty
        // payload passes.
        var sep = payload.IndexOfAny(new[] { (byte)Separator.EndOfText, (byte)Separator.NegativeAcknowledge, (byte)Separator.StartOfText, (byte)Separator.UnitSeparator });
        if (-1 != sep)
        {
            throw new FormatException("separators are not allowed in payload");
        }
    }
}
