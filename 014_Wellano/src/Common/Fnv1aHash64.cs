namespace Wellano.Common
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Implementation of a FNV-1a non-cryptographic hash algorithm. Note that FNV hash does not include any
    /// particular method for reducing the hash value to the specific size of the table being looked up in. To reduce
    /// the 64-bit hash to a table index, it is recommended to perform a modulo of the hash value with a prime table
    /// size modulo, or fold the value into half and then into quarter. Also, performing a bitwise AND with the table
    /// length can serve a similar purpose (this only works for power of 2 tables).
    /// </summary>
    public sealed class Fnv1aHash64 : Fnv1aHashBase<ulong>
    {
        /// <summary>
        /// Gets the FNV-1a Offset Basis.
        /// </summary>
        /// <value>
        /// The offset basis constant.
        /// </value>
        protected override ulong OffsetBasis => 14695981039346656037;

        /// <summary>
        /// Gets the FNV-1a Prime.
        /// </summary>
        /// <value>
        /// The prime constant.
        /// </value>
        protected override ulong FnvPrime => 1099511628211;

        /// <summary>
        /// Applies a byte.
        /// </summary>
        /// <param name="value">The byte value.</param>
        protected override void Append(in byte value) => Current = (Current ^ value) * FnvPrime;

        /// <summary>
        /// Calculates the hash of the specified bytes asynchronously.
        /// </summary>
        /// <param name="readAsync">The read asynchronously function.</param>
        /// <returns>The hash.</returns>
        public static async Task<ulong> CalculateAsync(Func<Task<ArraySegment<byte>>> readAsync)
        {
            // Each call builds a new instance so Current starts from the offset basis; reusing one
            // instance would continue from the previous hash.
            var fnv = new Fnv1aHash64();
            // Chunks are read until readAsync returns an empty segment, so the callback must
            // signal the end with a zero count.
            return await fnv.GetHash(readAsync);
        }

        /// <summary>
        /// Calculates the hash of the content of the specified stream asynchronously.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>The hash.</returns>
        public static async Task<ulong> CalculateAsync(Stream stream, CancellationToken ct)
        {
            // The stream is read in 4096-byte chunks from its current position; the stream is not
            // disposed here.
            var fnv = new Fnv1aHash64();
            return await fnv.GetHash(stream, ct);
        }

        /// <summary>
        /// Calculates the hash of the content of the specified stream.
        /// </summary>
        /// <param name="streamContent">The stream content.</param>
        /// <returns>The hash.</returns>
        public static ulong Calculate(in Stream streamContent)
        {
            // The synchronous path wraps the stream in a BufferedStream that is disposed
            // afterwards, which also disposes the stream passed in.
            var fnv = new Fnv1aHash64();
            return fnv.GetHash(streamContent);
        }

        /// <summary>
        /// Calculates the hash of the content of the specified string, using UTF-16 encoding.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The hash.</returns>
        public static ulong Calculate(in string text)
        {
            // A null or empty string yields the offset basis unchanged, so both hash to the same
            // value.
            var fnv = new Fnv1aHash64();
            return fnv.GetHash(text);
        }

        /// <summary>
        /// Calculates the hash of the content of the specified bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The hash.</returns>
        public static ulong Calculate(ArraySegment<byte> bytes)
        {
            // An ArraySegment with a null array hashes like an empty one and returns the offset
            // basis.
            var fnv = new Fnv1aHash64();
            return fnv.GetHash(bytes);
        }
    }
}
