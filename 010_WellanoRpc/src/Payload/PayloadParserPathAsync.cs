/*
 * Parser that captures the deserialized path through PayloadParserPath. On the unit's last chunk
 * it starts processAsync with that path and returns the task so the caller can await it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Persistence.Core;

namespace Wellano.Rpc.Payload
{
    internal class PayloadParserPathAsync<T> : PayloadParser where T : ValidPathBase, new()
    {
        private readonly PayloadParserPath<T> payloadParserPath;
        private readonly Func<T, CancellationToken, Task> processAsync;

        private T? path;

        internal PayloadParserPathAsync(Func<T, CancellationToken, Task> processAsync)
        {
            payloadParserPath = new PayloadParserPath<T>(p => path = p);
            this.processAsync = processAsync;
        }

        public override Task Parse(System.ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken)
        {
            // The synchronous parse stores the path in the field before processAsync reads it.
            // Earlier chunks return null because nothing is pending yet.
            payloadParserPath.Parse(chunk, isComplete, cancellationToken);
            if (!isComplete)
            {
                return null;
            }
            return processAsync(path!, cancellationToken);
        }
    }
}
