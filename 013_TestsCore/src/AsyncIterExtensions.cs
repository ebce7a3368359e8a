using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Tests.Core;

/// <summary>
/// Helpers over sequences of byte blocks read from a channel, as AsyncChannelHttpExtensions uses
/// them: a block as a sequence, joining sequences, HTTP chunked decoding and a stream view.
/// </summary>
public static class AsyncIterExtensions
{
    public static async IAsyncEnumerable<ReadOnlyMemory<byte>> IterOnceAsync(this ReadOnlyMemory<byte> block)
    {
        await Task.CompletedTask;
        yield return block;
    }

    public static async IAsyncEnumerable<T> ChainAsync<T>(this IAsyncEnumerable<T> first, IAsyncEnumerable<T> second)
    {
        await foreach (var item in first)
            yield return item;
        await foreach (var item in second)
            yield return item;
    }

    /// <summary>
    /// Yields the data of each chunk ("size in hex CRLF data CRLF") and ends at the chunk of size 0.
    /// </summary>
    public static async IAsyncEnumerable<ReadOnlyMemory<byte>> DecodeHttpChunkedAsync(this IAsyncEnumerable<ReadOnlyMemory<byte>> blocks)
    {
        var sizeLine = new StringBuilder();
        long dataLeft = 0;
        var crlfLeft = 0;
        await foreach (var block in blocks)
        {
            var rest = block;
            while (!rest.IsEmpty)
            {
                if (crlfLeft > 0)
                {
                    var skip = Math.Min(crlfLeft, rest.Length);
                    crlfLeft -= skip;
                    rest = rest[skip..];
                }
                else if (dataLeft > 0)
                {
                    var take = (int)Math.Min(dataLeft, rest.Length);
                    yield return rest[..take];
                    dataLeft -= take;
                    rest = rest[take..];
                    if (dataLeft == 0)
                        crlfLeft = 2;
                }
                else
                {
                    var c = (char)rest.Span[0];
                    rest = rest[1..];
                    if (c != '\n')
                    {
                        sizeLine.Append(c);
                        continue;
                    }

                    var size = sizeLine.ToString().Split(';')[0].Trim();
                    sizeLine.Clear();
                    dataLeft = long.Parse(size, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    if (dataLeft == 0)
                        yield break;
                }
            }
        }
    }

    public static Stream ToStream(this IAsyncEnumerable<ReadOnlyMemory<byte>> blocks) => new BlockStream(blocks.GetAsyncEnumerator());

    private sealed class BlockStream(IAsyncEnumerator<ReadOnlyMemory<byte>> blocks) : Stream
    {
        private ReadOnlyMemory<byte> current;

        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            while (current.IsEmpty)
            {
                if (!await blocks.MoveNextAsync())
                    return 0;
                current = blocks.Current;
            }

            var n = Math.Min(buffer.Length, current.Length);
            current[..n].CopyTo(buffer);
            current = current[n..];
            return n;
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            => ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

        public override int Read(byte[] buffer, int offset, int count) => ReadAsync(buffer, offset, count, CancellationToken.None).GetAwaiter().GetResult();

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
