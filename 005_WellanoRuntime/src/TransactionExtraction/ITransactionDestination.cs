/*
 * Accepts transaction output as byte segments, written asynchronously with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Runtime.TransactionExtraction;

public interface ITransactionDestination
{
    Task WriteAsync(ArraySegment<byte> bytes, CancellationToken cancellationToken);
}
