/*
 * Adapts a sequence of pending byte-segment tasks into an async stream, awaiting each task in
 * enumeration order and yielding its segment as read-only memory.
 */
using System.Runtime.CompilerServices;

namespace Wellano.Persistence.Stores;

public static class BinaryRetrieverCompatExtensions
{
    /// <summary>
    ///     Compatibility adapter. Flattens IEnumerable&lt;Task&lt;ArraySegment&lt;byte&gt;&gt;&gt; into IAsyncEnumerable&lt;ReadOnlyMemory&lt;byte&gt;&gt;.
    /// </summary>
    public static async IAsyncEnumerable<ReadOnlyMemory<byte>> AsChunksAsync(
        this IEnumerable<Task<ArraySegment<byte>>> self,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        foreach (var task in self)
        {
            // Cancellation is checked before each await, so a cancelled token stops the stream
            // before the next task is awaited.
            cancellationToken.ThrowIfCancellationRequested();

            var segment = await task;
            yield return segment; // ReadOnlyMemory<byte>
        }
    }
}
