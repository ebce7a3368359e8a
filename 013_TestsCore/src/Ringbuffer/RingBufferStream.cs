/*
 * Wraps a ConcurrentRingBuffer as a readable and writable stream, and Close ends the retry loops
 * in both directions.
 */
using Wellano.Io;

namespace Tests.Core.Ringbuffer;

public class RingBufferStream(ConcurrentRingBuffer inner) : IDisposable, IRead, IWrite
{
    private bool isOpen = true;
    public async ValueTask<int> ReadAsync(Memory<byte> buff, CancellationToken cancellationToken)
    {
        // Polls the buffer and yields between empty reads until data arrives or Close is called.
        // After Close, one more read drains any leftover bytes, and 0 then signals the end of the
        // stream.
        while (isOpen)
        {
            if (await inner.ReadAsync(buff, cancellationToken) is var c and > 0)
                return c;

            await Task.Yield();
        }

        if (inner.Length > 0)
        {
            var l = await inner.ReadAsync(buff, cancellationToken);
            return l;
        }

        return 0;
    }

    public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buff, CancellationToken cancellationToken)
    {
        var total = buff.Length;
        // Writes what the buffer accepts and retries with the rest. If the stream closes with
        // bytes left, the check below throws.
        while (!buff.IsEmpty && isOpen)
        {
            if (await inner.WriteAsync(buff, cancellationToken) is var c and > 0)
                buff = buff[c..];
        }

        if (!buff.IsEmpty) throw new InvalidOperationException("Cannot write to a closed stream.");

        return total;
    }

    public void Close()
    {
        isOpen = false;
    }

    public void Dispose()
    {
        Close();
        inner.Dispose();
    }
}
