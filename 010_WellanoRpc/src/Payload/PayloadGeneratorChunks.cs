/*
 * Payload generator variant that only stores a synchronous sequence of byte chunks for the code
 * that writes the payload.
 */
using System.Collections.Generic;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadGeneratorChunks : PayloadGenerator
    {
        internal readonly IEnumerable<System.ReadOnlyMemory<byte>> Chunks;

        internal PayloadGeneratorChunks(IEnumerable<System.ReadOnlyMemory<byte>> chunks)
        {
            Chunks = chunks;
        }
    }
}
