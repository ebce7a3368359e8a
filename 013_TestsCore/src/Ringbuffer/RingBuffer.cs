/*
 * Fixed-capacity byte FIFO over an array rented from the shared ArrayPool. It tracks read and
 * write positions that wrap to zero, plus a count of stored bytes. Reads and writes are partial:
 * each moves as many bytes as the stored data or free space allows and returns that count.
 */
using System.Buffers;

namespace Tests.Core.Ringbuffer;

public class RingBuffer : IDisposable
{
    int readPtr;
    int writePtr;

    readonly byte[] inner;

    /// <summary>
    /// Rent may return a larger array than requested, and capacity is the full array length, not
    /// the requested size.
    /// </summary>
    Span<byte> Ring => inner.AsSpan();
    public int Length { get; private set; }

    public RingBuffer(int size)
    {
        this.inner = ArrayPool<byte>.Shared.Rent(size);
    }

    public int Write(ReadOnlySpan<byte> buff)
    {
        if (Length == Ring.Length) return 0;

        var wptr = writePtr;

        int secondSize = Math.Min(buff.Length, Ring.Length - Length);

        // When the write position is at or past the read position, free space runs to the array
        // end and then wraps to zero. With capacity 8, read at 2, write at 6 and 4 bytes stored,
        // writing 5 bytes copies only 4: two at 6..8 and two at 0..2. That leaves write at 2 and
        // the buffer full.
        if (readPtr <= writePtr)
        {
            int firstRemainingSize = Math.Min(secondSize, Ring.Length - writePtr);

            var ptrTarget = Ring[wptr..(wptr + firstRemainingSize)];
            var source = buff[0..ptrTarget.Length];
            source.CopyTo(ptrTarget);


            int secondRemainingSize = secondSize - firstRemainingSize;
            if (secondRemainingSize > 0)
            {
                var src = buff[firstRemainingSize..(firstRemainingSize + secondRemainingSize)];
                src.CopyTo(Ring[0..secondRemainingSize]);
            }
        }
        else
        {
            var target = Ring[wptr..(wptr + secondSize)];
            var src = buff[0..secondSize];
            src.CopyTo(target);
        }
        this.writePtr = (writePtr + secondSize) % Ring.Length;
        this.Length += secondSize;
        return secondSize;
    }


    public int Read(Span<byte> buff)
    {
        if (Length == 0) return 0;

        int size = Math.Min(buff.Length, Length);

        if (readPtr < writePtr)
        {
            var slice = Ring[readPtr..(readPtr + size)];
            slice.CopyTo(buff[0..size]);
        }
        else
        {
            // Here the data wraps, or fills the whole array when the two positions are equal, so
            // the tail is copied first and then the start.
            int rptr = readPtr + Math.Min(size, Ring.Length - readPtr);
            var slice = Ring[readPtr..rptr];
            slice.CopyTo(buff[0..size]);

            int firstCopied = rptr - readPtr;

            var remainder = size - firstCopied;

            if (remainder > 0)
            {
                var slice2 = Ring[0..remainder];
                slice2.CopyTo(buff[(firstCopied..size)]);
            }
        }
        this.readPtr = (readPtr + size) % Ring.Length;
        this.Length -= size;
        return size;
    }

    public void Dispose()
    {
        // The array goes back to the pool, so the buffer must not be used after Dispose.
        ArrayPool<byte>.Shared.Return(inner);
    }
}
