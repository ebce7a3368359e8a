/*
 * Turns an IRead source into an async stream of byte chunks read through one pooled buffer:
 * ReadAsIterAsync reads until a read returns zero, and TakeAsync also stops once a byte limit is
 * used up. Each yielded chunk points into that shared buffer, so a consumer must copy or use it
 * before asking for the next.
 */
using Wellano.Io;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Threading.Channels;

namespace Tests.Core
{
    public static class AsyncChannelExtensions
    {
        public static async IAsyncEnumerable<ReadOnlyMemory<byte>> ReadAsIterAsync(this IRead read, [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            // The pool may return an array longer than 4096 bytes; only the bytes counted by each
            // read are yielded.
            byte[] buf = ArrayPool<byte>.Shared.Rent(4096);
            try
            {
                while (true)
                {
                    if (await read.ReadAsync(buf.AsSegment(), cancellationToken) is int bytesRead and > 0)
                    {
                        yield return buf.AsMemory(0, bytesRead);
                    }
                    else
                    {
                        yield break;
                    }
                }
            }
            finally
            {
                // Runs when the loop ends or the consumer disposes the enumerator early, giving
                // the buffer back to the pool.
                ArrayPool<byte>.Shared.Return(buf);
            }
        }

        public static async IAsyncEnumerable<ReadOnlyMemory<byte>> TakeAsync(this IRead read, int limit, [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            if (limit == 0)
            {
                yield break;
            }

            var chunk = Math.Min(4096, limit);
            byte[] buf = ArrayPool<byte>.Shared.Rent(chunk);

            try
            {
                while (true)
                {
                    // Each read asks for no more than the bytes still allowed: with limit 5000,
                    // the first read asks for up to 4096 and, if those fill, the next for at most
                    // 904.
                    var mem = buf.AsMemory(0, Math.Min(chunk, limit));

                    if (await read.ReadAsync(mem, cancellationToken) is int bytesRead and > 0)
                    {
                        limit -= bytesRead;
                        // Slice the memory specific to the data to be put into the
                        // pipe
                        yield return buf.AsMemory(0, bytesRead);

                        if (limit <= 0)
                        {
                            yield break;
                        }
                    }
                    else
                    {
                        // A zero-byte read ends the stream early, so fewer than limit bytes may be
                        // yielded.
                        break;
                    }
                }
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(buf);
            }
        }
    }
}
