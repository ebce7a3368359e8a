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
    /// <typeparam name="T">The type of the hash value.</typeparam>
    public abstract class Fnv1aHashBase<T>
        where T : struct
    {
        /// <summary>
        /// Gets the FNV-1a offset basis.
        /// </summary>
        protected abstract T OffsetBasis { get; }

        /// <summary>
        /// Gets the FNV-1a Prime.
        /// </summary>
        protected abstract T FnvPrime { get; }

        /// <summary>
        /// The current calculated hash code.
        /// </summary>
        public T Current { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Fnv1aHashBase{T}"/> class.
        /// </summary>
        protected Fnv1aHashBase() => this.Initialize();

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected void Initialize() => this.Current = this.OffsetBasis;

        /// <summary>
        /// Applies a byte.
        /// </summary>
        /// <param name="value">The byte value.</param>
        protected abstract void Append(in byte value);

        /// <summary>
        /// Applies the specified bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        protected void Append(in ArraySegment<byte> bytes)
        {
            var array = bytes.Array;
            // A default ArraySegment has a null array, so its count is forced to zero and the loop
            // never reads the array.
            int index = bytes.Offset, count = array is null ? 0 : bytes.Count;
            // The end index is checked so that an offset plus count beyond int.MaxValue throws
            // instead of wrapping.
            for (int i = index, end = checked(index + count); i < end; i = checked(i + 1))
            {
                this.Append(array![i]);
            }
        }

        /// <summary>
        /// Calculates the hash of the specified bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>The hash.</returns>
        protected T GetHash(in ArraySegment<byte> bytes)
        {
            this.Append(bytes);
            return this.Current;
        }

        /// <summary>
        /// Calculates the hash of the content of the specified string, using UTF-16 encoding.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The hash.</returns>
        protected T GetHash(in string text)
        {
            for (int i = 0, n = text?.Length ?? 0; i < n; i = checked(i + 1))
            {
                char character = text![i];
                // The low byte is always hashed and the high byte only when nonzero, so ASCII text
                // hashes like its single-byte form; 'A' (0x0041) feeds just 0x41, while U+0141
                // feeds 0x41 then 0x01. Two different strings can therefore feed identical bytes.
                byte byte0 = (byte)character, byte1 = (byte)(character >> 8);
                this.Append(byte0);
                if (byte1 > 0)
                    this.Append(byte1);
            }

            return this.Current;
        }

        /// <summary>
        /// Calculates the hash of the specified stream content.
        /// </summary>
        /// <param name="streamContent">The stream content.</param>
        /// <returns>The hash.</returns>
        protected T GetHash(in Stream streamContent)
        {
            // Disposing the BufferedStream also disposes the underlying stream, so the caller's
            // stream is closed when this returns.
            using (var streamContentBuffered = new BufferedStream(streamContent))
            {
                int currentByte;
                while ((currentByte = streamContentBuffered.ReadByte()) != -1)
                {
                    this.Append((byte)currentByte);
                }
            }

            return this.Current;
        }

        /// <summary>
        /// Calculates the hash of the specified stream content.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The hash.</returns>
        public async Task<T> GetHash(Stream stream, CancellationToken cancellationToken)
        {
            // Two 4096-byte halves let the next read fill one half while the previous chunk, still
            // pointing at the other half, is being hashed.
            var doubleBuffer = new byte[8192];
            const int bufferLength = 4096;
            int offset = 0;

            async Task<ArraySegment<byte>> ReadAsync()
            {
                int count = await stream.ReadAsync(doubleBuffer, offset, bufferLength, cancellationToken);
                var chunk = new ArraySegment<byte>(doubleBuffer, offset, count);
                // Alternates the offset between 0 and 4096, so each returned chunk stays intact
                // until the read after next.
                offset = bufferLength == offset ? 0 : bufferLength;
                return chunk;
            }

            return await this.GetHash(ReadAsync);
        }

        /// <summary>
        /// Computes the hash.
        /// </summary>
        /// <param name="readAsync">The read asynchronous function.</param>
        /// <returns>The hash.</returns>
        public async Task<T> GetHash(Func<Task<ArraySegment<byte>>> readAsync)
        {
            // The next read is started before the current chunk is hashed, overlapping I/O with
            // hashing; this is safe only while no more than two chunks share the buffer.
            var readTask = readAsync();
            for (;;)
            {
                var chunk = await readTask;
                // An empty chunk marks the end; a reader that returns zero bytes ends the hash
                // early.
                if (0 == chunk.Count)
                    break;

                // The new read is issued before Append so it overlaps the hashing of the chunk
                // already received.
                readTask = readAsync();
                this.Append(chunk);
            }

            return this.Current;
        }
    }
}
