/*
 * Parser that buffers a unit's chunks. On the last chunk it decodes all the bytes as UTF-8 without
 * a preamble and passes the resulting string to a callback. An empty unit yields an empty string.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Common;
using Wellano.Io;

namespace Wellano.Rpc.Payload
{
    internal sealed class PayloadParserString : PayloadParser
    {
        private readonly Action<string> parseString;
        private DynSizeBuffer<byte> readBuffer = new DynSizeBuffer<byte>(1 << 30);
        private readonly Decoder dec = Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetDecoder();

        internal PayloadParserString(Action<string> parseString)
        {
            this.parseString = parseString;
        }

        internal void Parse(System.ReadOnlyMemory<byte> chunk, bool isComplete)
        {
            if (!isComplete)
            {
                readBuffer.PushSlice(chunk.Span);
                return;
            }
            ReadOnlySpan<byte> bytesSpan = chunk.Span;
            // A unit that arrives as one chunk is decoded straight from that chunk without
            // copying. Only multi-chunk units are appended to the buffer, which is then flushed to
            // get the full byte span.
            if (0 < readBuffer.Count)
            {
                readBuffer.PushSlice(chunk.Span);
                bytesSpan = readBuffer.Flush();
            }

            // One char per byte is always enough, because UTF-8 never decodes to more UTF-16 chars
            // than its input bytes. For example, three bytes of one symbol give a single char.
            using var charBufferHandle = RentedBuffer<char>.Rent(bytesSpan.Length);
            int charsCount = dec.GetChars(bytesSpan, charBufferHandle.Span, false);
            string decoded = string.Empty;
            if (0 < charsCount)
            {
                var decodedChars = charBufferHandle.Span;
                decoded = decodedChars[..charsCount].ToString();
            }
            parseString(decoded);
        }

        public override Task Parse(ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken)
        {
            Parse(chunk, isComplete);
            return null;
        }
    }
}
