/*
 * A single shared UTF-8 encoding whose preamble is the EF BB BF identifier.
 * ValbetiaEncoding.WithPreamble maps the no-preamble UTF-8 instance to it.
 */
using System.Text;

namespace Wellano.Common.Encoding
{
    public sealed class Utf8WithPreamble : UTF8Encoding
    {
        private Utf8WithPreamble()
            : base(encoderShouldEmitUTF8Identifier: true)
        {
        }

        public static Utf8WithPreamble Instance { get; } = new Utf8WithPreamble();

        public override string EncodingName => "UTF-8 with preamble";
    }
}
