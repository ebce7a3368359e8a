using Wellano.Net;

namespace Wellano.Runtime.TransactionExtraction;

public static class TransactionResultHelper
{
    public const int StringChunkSize = 1024;

    public static async Task WriteToDestinationChunked(System.Text.Encoding encoding, string data, WriteAsync writeAsync, CancellationToken cancellationToken)
    {
        // Sized for the worst-case byte count of a full chunk, so each GetBytes call fits.
        byte[] buffer = new byte[checked(StringChunkSize * encoding.GetMaxByteCount(1))];
        int characterOffset = 0;

        // when encoding reports 0 bytes then, it had to fine fit one more complete character into the output
        // so this means that the buffer is too small for even a single character from the encoding, so it must be bugged
        // in which case we just stop processing data
        // this should be guarded against by allocating the buffer based on the predicted maximum byte length of a chunk
        int bytesWritten;
        int chunkLength = 0;

        while (characterOffset < data.Length && 0 < (bytesWritten = encoding.GetBytes(data, characterOffset, chunkLength = GetChunkLength(data, characterOffset), buffer, 0)))
        {
            // Advances by the number of characters encoded in this chunk.
            // Example: 2500 characters go out as 1024, 1024 and 452.
            checked { characterOffset += chunkLength; }

            await writeAsync(new ArraySegment<byte>(buffer, 0, bytesWritten), cancellationToken);
        }
    }

    private static int GetChunkLength(string data, int offset)
    {
        int length = Math.Min(StringChunkSize, data.Length - offset);
        if (length > 1 && offset + length < data.Length && char.IsHighSurrogate(data[offset + length - 1]))
        {
            length--;
        }
        return length;
    }
}
