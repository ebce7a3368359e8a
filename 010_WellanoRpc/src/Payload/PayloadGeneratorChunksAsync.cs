/*
 * Payload generator variant that stores an asynchronous sequence of byte chunks. Storing the
 * sequence does not start iterating it.
 */
using System.Collections.Generic;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorChunksAsync : PayloadGenerator
    {
        internal readonly IAsyncEnumerable<System.ReadOnlyMemory<byte>> GetChunkAsyncTasks;

        internal PayloadGeneratorChunksAsync(IAsyncEnumerable<System.ReadOnlyMemory<byte>> getChunkAsyncTasks)
        {
            GetChunkAsyncTasks = getChunkAsyncTasks;
        }
    }
}
