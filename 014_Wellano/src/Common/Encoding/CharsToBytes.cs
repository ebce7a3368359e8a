/*
 * Encodes chars, from an array segment or a string, into UTF-8 without a preamble, using one
 * reusable Encoder and one reusable byte buffer. Each call returns a segment over that shared
 * buffer. A result therefore stays valid only until the next Encode call on the same instance,
 * which may overwrite it or swap in a larger array. The encoder is kept and never flushed, so
 * calls form one stream: a high surrogate that ends one call is held back and written with the
 * next call's chars.
 */
using System;
using System.Text;

namespace Wellano.Common.Encoding
{
    public sealed class CharsToBytes
    {
        private static readonly System.Text.Encoding Encoding = Utf8NoPreamble.Instance;
        /// <summary>
        /// One encoder per instance carries state between calls, so an instance serves a single
        /// char stream.
        /// </summary>
        private readonly Encoder encoder = Encoding.GetEncoder();
        private byte[] bytes;

        /// <summary>
        /// The default capacity is 1 &lt;&lt; 20, that is 1,048,576 bytes. It only needs to cover
        /// the largest single call, because the buffer grows on demand.
        /// </summary>
        public CharsToBytes(int capacity = 1 << 20)
        {
            this.bytes = new byte[capacity];
        }

        /// <summary>
        /// Grows the buffer to the worst-case size and never shrinks it; the old contents are
        /// dropped, not copied. For this UTF-8 encoding GetMaxByteCount(n) is (n + 1) * 3, so
        /// 400,000 chars ask for 1,200,003 bytes and replace the default 1 MiB buffer.
        /// </summary>
        private void EnsureBufferSize(int charsCount)
        {
            var bufferLength = this.bytes.Length;
            var byteCount = Encoding.GetMaxByteCount(charsCount);
            if (byteCount > bufferLength)
            {
                bufferLength = byteCount;
                this.bytes = new byte[bufferLength];
            }
        }

        /// <summary>
        /// Sizing the buffer first gives Convert room for every char, so all input is consumed in
        /// one call and the chars-used and completed outputs can be discarded.
        /// </summary>
        private unsafe ArraySegment<byte> Encode(char* unsafeChars, int charsCount)
        {
            this.EnsureBufferSize(charsCount);
            fixed (byte* unsafeBytes = this.bytes)
            {
                // flush is false, so encoder state carries over to the next call. bytesUsed counts
                // only this call's bytes, which always start at index 0 of the buffer.
                this.encoder.Convert(
                    unsafeChars,
                    charsCount,
                    unsafeBytes,
                    this.bytes.Length,
                    false,
                    out _,
                    out var bytesUsed,
                    out _);

                return new ArraySegment<byte>(this.bytes, 0, bytesUsed);
            }
        }

        public unsafe ArraySegment<byte> Encode(ArraySegment<char> chars)
        {
            var charsCount = chars.Count;
            // Empty input returns a zero-length segment without touching the encoder, so any
            // pending surrogate stays pending.
            if (charsCount == 0)
            {
                return new ArraySegment<byte>(this.bytes, 0, 0);
            }

            // Pinning the whole array gives a pointer to index 0, so the segment's Offset is added
            // to start at its first char.
            fixed (char* unsafeChars = chars.Array)
            {
                var unsafeStart = unsafeChars + chars.Offset;
                return this.Encode(unsafeStart, charsCount);
            }
        }

        public unsafe ArraySegment<byte> Encode(string str)
        {
            var charsCount = str.Length;
            if (charsCount == 0)
            {
                return new ArraySegment<byte>(this.bytes, 0, 0);
            }

            fixed (char* unsafeChars = str)
            {
                return this.Encode(unsafeChars, charsCount);
            }
        }
    }
}
