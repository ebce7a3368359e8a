using System;
using System.Text;

namespace Wellano.Common.Encoding
{
    /// <summary>
    /// Decodes UTF-8 chunks into one reused char buffer, so each returned segment is only valid
    /// until the next Decode call. A sequence split across chunks is kept by the decoder and
    /// completed by the next chunk.
    /// </summary>
    public sealed class BytesToChars
    {
        private static readonly System.Text.Encoding Encoding = Utf8NoPreamble.Instance;
        private readonly Decoder decoder = Encoding.GetDecoder();
        private char[] chars;

        public BytesToChars(int capacity)
        {
            this.chars = new char[capacity];
        }

        public ArraySegment<char> Decode(ArraySegment<byte> bytes)
        {
            var charCount = Encoding.GetMaxCharCount(bytes.Count);
            if (charCount > this.chars.Length)
            {
                this.chars = new char[charCount];
            }

            var charsUsed = this.decoder.GetChars(bytes.Array ?? Array.Empty<byte>(), bytes.Offset, bytes.Count, this.chars, 0, false);
            return new ArraySegment<char>(this.chars, 0, charsUsed);
        }
    }
}
