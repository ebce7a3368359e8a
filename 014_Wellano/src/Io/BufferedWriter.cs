/*
 * Wraps an inner writer and copies writes into one fixed buffer. The whole buffer goes on to the
 * inner writer each time it fills, and FlushAsync passes on the partial rest before flushing the
 * inner writer. The buffer and count carry over between calls.
 */
namespace Wellano.Io
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Collects small writes and passes them on in pieces of its capacity; FlushAsync passes on
    /// the rest and flushes the inner writer.
    /// </summary>
    public sealed class BufferedWriter<TIo> : IWrite, IFlush
        where TIo : IWrite, IFlush
    {
        private readonly TIo inner;
        private readonly byte[] buffer;
        private int count;

        public BufferedWriter(TIo inner, int capacity)
        {
            this.inner = inner;
            this.buffer = new byte[capacity];
        }

        public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> data, CancellationToken cancellationToken)
        {
            var length = data.Length;
            while (!data.IsEmpty)
            {
                // Takes only what fits; with capacity 4, count 3 and 6 bytes: 1 byte fills and is
                // written, 4 more fill and are written, and 1 stays held.
                var n = Math.Min(data.Length, this.buffer.Length - this.count);
                data.Span[..n].CopyTo(this.buffer.AsSpan(this.count));
                this.count += n;
                data = data[n..];
                if (this.count == this.buffer.Length)
                    await this.WriteCollectedAsync(cancellationToken);
            }

            // Reports the whole input length, since every byte is either passed on or kept in the
            // buffer.
            return length;
        }

        public async ValueTask FlushAsync(CancellationToken cancellationToken)
        {
            await this.WriteCollectedAsync(cancellationToken);
            await this.inner.FlushAsync(cancellationToken);
        }

        private async ValueTask WriteCollectedAsync(CancellationToken cancellationToken)
        {
            // Nothing held means no inner write, so FlushAsync then only flushes the inner writer.
            if (this.count == 0)
                return;
            var n = this.count;
            this.count = 0;
            await this.inner.WriteAsync(this.buffer.AsMemory(0, n), cancellationToken);
        }
    }
}
