/*
 * Wraps RingBuffer so that async reads and writes from different tasks run one at a time under a
 * single-slot semaphore. Each call moves as many bytes as RingBuffer allows and returns that
 * count, which can be zero.
 */
namespace Tests.Core.Ringbuffer;

public class ConcurrentRingBuffer : IDisposable
{
    readonly RingBuffer inner;

    readonly SemaphoreSlim sync = new(1, 1);

    public int Length => this.inner.Length;
    public ConcurrentRingBuffer(int size)
    {
        this.inner = new RingBuffer(size);
    }

    public async Task<int> ReadAsync(Memory<byte> buff, CancellationToken cancellationToken)
    {
        // Cancellation while waiting throws before the slot is taken, so Release in the finally
        // block only runs for an acquired slot.
        await sync.WaitAsync(cancellationToken);
        try
        {
            return inner.Read(buff.Span);
        }
        finally
        {
            sync.Release();
        }
    }

    public async Task<int> WriteAsync(ReadOnlyMemory<byte> buff, CancellationToken cancellationToken)
    {
        await sync.WaitAsync(cancellationToken);
        try
        {
            return inner.Write(buff.Span);
        }
        finally
        {
            sync.Release();
        }
    }

    public void Dispose()
    {
        this.inner.Dispose();
        this.sync.Dispose();
    }
}
