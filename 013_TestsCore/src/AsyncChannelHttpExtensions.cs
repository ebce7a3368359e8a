/*
 * Sends an HTTP/1.1 request over an IWrite channel and reads the HTTP response back from an IRead
 * channel. SendRequestAsync builds the whole request in one rented buffer and hands it to the
 * channel in a single write. ReadResponseAsync gets the header lines from ReadHeadersAsync, along
 * with any body bytes that arrived in the same reads. It then uses content-length,
 * transfer-encoding and content-encoding to choose one of the body readers. Those readers fill a
 * shared MemoryStream, and its bytes are decoded as UTF-8 into the response text.
 */
using Wellano.Io;
using Wellano.Web;

namespace Tests.Core;

using System.Buffers;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Text;
using Wellano.Common;
using Ringbuffer;

public static class AsyncChannelHttpExtensions
{
#pragma warning disable CS9113 // Parameter is unread.
    /// <summary>
    /// Writes the request line, a fixed host header, content-length, a JSON content-type when there
    /// is a body, the custom headers, a blank line and the body, in that order.
    /// </summary>
    public static async Task SendRequestAsync<T>(this T write, HttpRequest request, CancellationToken cancellationToken, int bufferSize = 16 * 1024)
        where T : IWrite
#pragma warning restore CS9113 // Parameter is unread.
    {
        var buffer = ArrayPool<byte>.Shared.Rent(bufferSize);
        try
        {
            // A MemoryStream over an existing array cannot grow, so a request larger than the
            // rented array throws while writing.
            using var stream = new MemoryStream(buffer);

            stream.Write(request.Method.AsBytes().Span);
            stream.WriteByte((byte)' ');
            stream.Write(Encoding.UTF8.GetBytes($"{request.Uri.PathAndQuery}"));
            stream.WriteByte((byte)' ');
            stream.Write("HTTP/1.1"u8);
            stream.WriteByte((byte)'\r');
            stream.WriteByte((byte)'\n');

            stream.Write("host: server:1337"u8);
            stream.WriteByte((byte)'\r');
            stream.WriteByte((byte)'\n');

            stream.Write(Encoding.UTF8.GetBytes($"content-length: {request.ContentLength}"));
            stream.WriteByte((byte)'\r');
            stream.WriteByte((byte)'\n');
            if (request.ContentLength > 0)
            {
                stream.Write("content-type: application/json; charset=utf-8"u8);
                stream.WriteByte((byte)'\r');
                stream.WriteByte((byte)'\n');
            }

            // Only requests with no transfer encoding are supported; any other value throws.
            if (request.TransferEncoding != default)
                throw new NotImplementedException();

            foreach (var header in request.Headers)
            {
                stream.Write(Encoding.UTF8.GetBytes(header.Key));
                stream.WriteByte((byte)':');
                stream.WriteByte((byte)' ');
                stream.Write(Encoding.UTF8.GetBytes(header.Value));
                stream.WriteByte((byte)'\r');
                stream.WriteByte((byte)'\n');
            }
            stream.WriteByte((byte)'\r');
            stream.WriteByte((byte)'\n');

            stream.Write(request.Content);

            // Position is the number of bytes written, and the range slice copies exactly that
            // prefix into a new array.
            await write.WriteAsync(buffer[..checked((int)stream.Position)], cancellationToken);
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }

#pragma warning disable CS9113 // Parameter is unread.
    /// <summary>
    /// Parses the status code and headers, then reads a body sized by content-length or chunked
    /// encoding, optionally gunzipped, and returns it as a string.
    /// </summary>
    public static async Task<HttpResponse> ReadResponseAsync<T>(this T read, CancellationToken cancellationToken)
        where T : IRead
#pragma warning restore CS9113 // Parameter is unread.
    {
        var (headerLines, remaining) = await ReadHeadersAsync(read, cancellationToken);

        var statusLine = headerLines[0];
        // For a status line of "HTTP/1.1 404 Not Found", the second space-separated token is
        // "404".
        var statusCode = (HttpStatusCode)int.Parse(statusLine.Split(' ')[1], NumberStyles.Integer, CultureInfo.InvariantCulture);

        var headerList = new NamedValueCollection();
        foreach (var headerLine in headerLines.Skip(1))
        {
            // Splitting only at the first colon keeps values that contain colons whole, so "host:
            // a:80" gives the value "a:80".
            var headerParts = headerLine.Split(':', 2);
            headerList.Add((headerParts[0].Trim(), headerParts[1].Trim()));
        }

        // -1 marks a missing content-length header.
        var contentLength = -1;
        if (headerList.TryFindSingleOrNoneOrdIgnoreCase("content-length", out var contentLengthValue))
        {
            contentLength = int.Parse(contentLengthValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        var gzipped = false;
        if (headerList.TryFindSingleOrNoneOrdIgnoreCase("content-encoding", out var contentEncoding))
        {
            if (contentEncoding.Equals("gzip", StringComparison.OrdinalIgnoreCase))
            {
                gzipped = true;
            }
            else
            {
                throw new NotImplementedException($"Cannot handle {contentEncoding} content encoding.");
            }
        }

        var chunked = false;
        if (headerList.TryFindSingleOrNoneOrdIgnoreCase("transfer-encoding", out var transferEncoding))
        {
            if (contentLength != -1)
            {
                throw new InvalidOperationException($"Content length and transfer encoding are mutually exclusive.");
            }

            if (transferEncoding.Equals("chunked", StringComparison.OrdinalIgnoreCase))
            {
                chunked = true;
            }
            else
            {
                throw new NotImplementedException($"Cannot handle {transferEncoding} transfer encoding.");
            }
        }

        // A zero length, or a response with neither a length nor chunked encoding, returns an
        // empty body without reading any more data.
        if (contentLength == 0 || (contentLength == -1 && !chunked))
        {
            return new HttpResponse(statusCode, string.Empty, headerList);
        }

        // The length is only a starting capacity; chunked bodies start at 4096 bytes.
        using var buffer = new MemoryStream(contentLength > 0 ? contentLength : 4096);

        if (chunked)
        {
            await ReadChunkedBodyAsync(read, buffer, remaining, gzipped, cancellationToken);
        }
        else if (remaining.Length == contentLength)
        {
            // When the leftover header bytes are exactly the body, nothing more is read; gzip is
            // not handled on this path.
            if (gzipped)
                throw new NotImplementedException();

            buffer.Write(remaining.Span);
        }
        else
        {
            // Leftover bytes count toward the body. With content-length 100 and 30 leftover bytes,
            // 30 are written here and 70 more are read.
            if (remaining.Length != 0)
            {
                buffer.Write(remaining.Span);
                contentLength -= remaining.Length;
            }

            await ReadFixedSizeBodyAsync(buffer, read, gzipped, contentLength, cancellationToken);
        }

        return new HttpResponse(
            statusCode,
            Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetString(buffer.GetBuffer().AsSpan(0, checked((int)buffer.Length))),
            headerList);
    }

    static async Task<(string[] HeaderLines, ReadOnlyMemory<byte> remaining)> ReadHeadersAsync<T>(T read, CancellationToken cancellationToken)
        where T : IRead
    {
        var headerLines = new List<string>(capacity: 4);

        const int _4KB = 4 * 1024;
        var buffer = ArrayPool<byte>.Shared.Rent(_4KB);
        try
        {
            // One DataReader serves every read, so the lines it yields come from all the data read
            // so far.
            var reader = new DataReader();

            while (await read.ReadAsync(buffer.AsSegment(), cancellationToken) is var read1 && read1 > 0)
            {
                foreach (var item in reader.Lines(buffer.AsMemory(0, read1)))
                {
                    // An empty line ends the headers, and whatever Destroy returns is passed to
                    // the caller as the start of the body.
                    if (item.Length == 0)
                    {
                        return (headerLines.ToArray(), reader.Destroy().ToArray());
                    }

                    headerLines.Add(Encoding.UTF8.GetString(item.Span));
                }
            }
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }

        // If the channel ends before a blank line, the lines read so far are returned with no
        // leftover bytes; with no lines at all it throws instead.
        if (headerLines.Count == 0)
        {
            throw new IOException("No headers were sent from the server.");
        }

        return (headerLines.ToArray(), Array.Empty<byte>());
    }

    static async Task ReadFixedSizeBodyAsync<T>(MemoryStream buffer, T read, bool compressed, int contentLength, CancellationToken cancellationToken)
        where T : IRead
    {
        if (compressed)
        {
            // TakeAsync limits the source to contentLength bytes, and the decompressed output is
            // appended to buffer.
            await new GZipStream(read.TakeAsync(contentLength, cancellationToken).ToStream(), CompressionMode.Decompress)
                .CopyToAsync(buffer, cancellationToken);
        }
        else
        {
            await foreach (var chunk in read.TakeAsync(contentLength, cancellationToken))
            {
                buffer.Write(chunk.Span);
            }
        }

        // Rewinds the stream; the caller reads through GetBuffer and Length, which ignore
        // Position.
        buffer.Position = 0;
    }

    static async Task ReadChunkedBodyAsync<T>(
        T read,
        MemoryStream buffer,
        ReadOnlyMemory<byte> lastChunk,
        bool compressed,
        CancellationToken cancellationToken)
        where T : IRead
    {
        System.Collections.Generic.IAsyncEnumerable<ReadOnlyMemory<byte>> reads = read.ReadAsIterAsync(cancellationToken);

        if (!lastChunk.IsEmpty)
        {
            // Puts the leftover header bytes in front of the channel's reads, so the chunk decoder
            // sees the body from its first byte.
            reads = lastChunk.IterOnceAsync()
                .ChainAsync(reads);
        }

        // Chunk framing is removed before any gzip decoding, because the compressed data is the
        // de-chunked payload.
        reads = reads.DecodeHttpChunkedAsync();

        if (compressed)
        {
            await new GZipStream(reads.ToStream(), CompressionMode.Decompress)
                .CopyToAsync(buffer, cancellationToken);
        }
        else
        {
            await foreach (var chunk in reads)
            {
                buffer.Write(chunk.Span);
            }
        }

        buffer.Position = 0;
    }
}
