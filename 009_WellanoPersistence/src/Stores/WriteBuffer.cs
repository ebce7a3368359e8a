namespace Wellano.Persistence.Stores;

/// <summary>
/// Collects written chunks into blocks of a fixed size. A block handed out refers to the buffer
/// itself, so it must be written before more data is collected.
/// </summary>
public sealed class WriteBuffer
{
    private readonly byte[] buffer;
    private int count;

    public WriteBuffer(int size)
    {
        buffer = new byte[size];
    }

    /// <summary>
    /// Yields each block that the chunk fills up and keeps the remainder for later.
    /// </summary>
    public IEnumerable<ArraySegment<byte>> SplitOrCollect(ArraySegment<byte> chunk)
    {
        while (chunk.Count > 0)
        {
            int n = Math.Min(buffer.Length - count, chunk.Count);
            chunk.AsSpan(0, n).CopyTo(buffer.AsSpan(count));
            count += n;
            chunk = chunk.Slice(n);
            if (count == buffer.Length)
            {
                count = 0;
                yield return new ArraySegment<byte>(buffer);
            }
        }
    }

    /// <summary>
    /// Returns what is collected and empties the buffer.
    /// </summary>
    public ArraySegment<byte> Flush()
    {
        var rest = new ArraySegment<byte>(buffer, 0, count);
        count = 0;
        return rest;
    }
}
