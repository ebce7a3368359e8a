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

        while (characterOffset < data.Length && 0 < (bytesWritten = encoding.GetBytes(data, characterOffset, Math.Min(StringChunkSize, data.Length - characterOffset), buffer, 0)))
        {
            // Advances by the full chunk size; overshooting on the last chunk ends the loop.
            // Example: 2500 characters go out as 1024, 1024 and 452.
            checked { characterOffset += StringChunkSize; }

            await writeAsync(new ArraySegment<byte>(buffer, 0, bytesWritten), cancellationToken);
        }
    }
}
