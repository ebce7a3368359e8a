using System.Runtime.InteropServices;
using Wellano.Common;

namespace Wellano.Rpc;

/// <summary>
/// Collects small chunks and splits large ones into pieces of the given capacity, over WriteBuffer.
/// </summary>
public sealed class ChunkGenerator
{
    private readonly WriteBuffer buffer;

    public ChunkGenerator(int capacity) => buffer = new WriteBuffer(capacity);

    public IEnumerable<ReadOnlyMemory<byte>> SplitOrCollect(ReadOnlyMemory<byte> data)
    {
        var segment = MemoryMarshal.TryGetArray(data, out var s) ? s : new ArraySegment<byte>(data.ToArray());
        foreach (var piece in buffer.SplitOrCollect(segment))
        {
            yield return piece;
        }
    }

    public ReadOnlyMemory<byte> Flush() => buffer.Flush();
}
