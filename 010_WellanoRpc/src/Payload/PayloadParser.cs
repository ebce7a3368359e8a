/*
 * Base for payload consumers. Parse receives each chunk of a unit, with a flag that marks the
 * unit's last chunk.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Rpc.Payload
{
    public abstract class PayloadParser
    {
        public abstract Task Parse(ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken);
    }
}
