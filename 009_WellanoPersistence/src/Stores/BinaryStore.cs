/*
 * Writes byte chunks to a stream or file through one 16384-byte write buffer owned by each store
 * instance. Each incoming chunk passes through the buffer's SplitOrCollect, and every returned
 * segment is written in order. Whatever Flush returns is written last. File writes open the target
 * with FileShare.None through the retrying IO helper, so no other handle can share the file during
 * the write.
 */
using Wellano.Common;
using Wellano.Logging;

namespace Wellano.Persistence.Stores;

public abstract class BinaryStore : BinaryRetriever, IBinaryStore
{
    private readonly WriteBuffer writeBuffer = new WriteBuffer(16384);

    protected BinaryStore(in ILog logger) : base(in logger)
    {
    }

    public static Stream OpenWrite(in string path, in FileMode fileMode)
    {
        return IoHelper.OpenFileRetryWrite(path, fileMode, FileShare.None);
    }

    /// <summary>
    /// Any exception from the stream write is rethrown after flushing the buffer, so callers see
    /// write failures.
    /// </summary>
    private async Task Write(Stream stream, ArraySegment<byte> chunk, CancellationToken cancellationToken)
    {
        try
        {
            await stream.WriteAsync(chunk.Array!, chunk.Offset, chunk.Count, cancellationToken);
        }
        catch
        {
            this.writeBuffer.Flush();
            throw;
        }
    }

    protected async Task PutToStreamAsync(
        Stream stream,
        IEnumerable<ArraySegment<byte>> chunks,
        CancellationToken cancellationToken)
    {
        foreach (var chunk in chunks)
        foreach (var segment in this.writeBuffer.SplitOrCollect(chunk))
            await Write(stream, segment, cancellationToken);

        var final = this.writeBuffer.Flush();
        await Write(stream, final, cancellationToken);
    }

    protected async Task PutToPathAsync(string path, FileMode fileMode, IEnumerable<ArraySegment<byte>> chunks,
        CancellationToken cancellationToken)
    {
        // The stream is disposed when the method returns, after every segment has been written or
        // when a write throws.
        using var stream = await IoHelper.OpenFileRetryWriteAsync(path, fileMode, FileShare.None, cancellationToken);
        await PutToStreamAsync(stream, chunks, cancellationToken);
    }

    public void Copy(string existingPath, string newPath)
    {
        // With overwrite set to false, File.Copy throws an IOException if newPath already exists.
        File.Copy(existingPath, newPath, overwrite: false);
    }
}
