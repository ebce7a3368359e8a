/*
 * Converts between strings and byte chunks for the binary store. On write each string is encoded
 * as one chunk; on read chunks are decoded into a reused StringBuilder. The encoder, decoder and
 * builder are created once per instance with a 16384 size argument and shared by every call.
 */
using System.Text;
using Wellano.Common.Encoding;
using Wellano.Logging;

namespace Wellano.Persistence.Stores;

public abstract class TextStore : BinaryStore
{
    private readonly CharsToBytes charsToBytes = new CharsToBytes(16384);
    private readonly BytesToChars bytesToChars = new BytesToChars(16384);
    private readonly StringBuilder textBuilder = new StringBuilder();

    protected TextStore(in ILog logger) : base(in logger)
    {
    }

    protected Task PutAllTextToStreamAsync(in Stream stream, in string text, in CancellationToken cancellationToken)
    {
        return PutToStreamAsync(stream, new[] { charsToBytes.Encode(text) }, cancellationToken);
    }

    protected Task PutAllTextToPathAsync(in string path, in FileMode fileMode, in string text,
        in CancellationToken cancellationToken)
    {
        return PutToPathAsync(path, fileMode, new[] { this.charsToBytes.Encode(text) }, cancellationToken);
    }

    protected async Task<string> GetAllTextAsync(IEnumerable<Task<ArraySegment<byte>>> getChunksAsync)
    {
        // Clearing the shared builder drops the text of a previous read before this one appends.
        this.textBuilder.Length = 0;
        foreach (var getChunk in getChunksAsync)
        {
            var chunk = await getChunk;
            var decoded = this.bytesToChars.Decode(chunk);
            this.textBuilder.Append(decoded.Array!, decoded.Offset, decoded.Count);
        }

        return this.textBuilder.ToString();
    }
}
