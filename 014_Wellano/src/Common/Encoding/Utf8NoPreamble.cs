/*
 * A single shared UTF-8 encoding with an empty preamble. CharsToBytes encodes with it, and
 * ValbetiaEncoding lists it first.
 */
using System.Text;

namespace Wellano.Common.Encoding
{
    public sealed class Utf8NoPreamble : UTF8Encoding
    {
        private Utf8NoPreamble()
            : base(encoderShouldEmitUTF8Identifier: false)
        {
        }

        public static Utf8NoPreamble Instance { get; } = new Utf8NoPreamble();

        public override string EncodingName => "UTF-8 without preamble";
    }
}
