/*
 * Parser that hands every chunk straight to a synchronous callback, ignoring both the completion
 * flag and the cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadParserChunks : PayloadParser
    {
        private readonly Action<ReadOnlyMemory<byte>> parseChunk;

        internal PayloadParserChunks(Action<ReadOnlyMemory<byte>> parseChunk)
        {
            this.parseChunk = parseChunk;
        }

        public override Task Parse(ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken)
        {
            parseChunk(chunk);
            // Returns null rather than a task, so callers treat a null result as work already
            // finished.
            return null;
        }
    }
}
