using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Net;

/// <summary>
/// Flushes a stream once done with an operation.
/// In other words, completes a drain.
/// </summary>
public delegate Task FlushAsync(CancellationToken cancellationToken);

/// <summary>
/// Reads an item from an external source into a buffer.
/// Buffer dimension may be adjusted externally on top of the provided buffer!
/// Returns an awaitable on how much was read.
/// </summary>
public delegate Task<int> ReadAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken);

/// <summary>
/// Writes an item from a buffer somewhere else.
/// Returns an awaitable on how much was written.
/// </summary>
public delegate Task WriteAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken);
