/*
 * A single shared little-endian UTF-16 encoding with an empty preamble; its WebName is reported as
 * "utf-16LE".
 */
namespace Wellano.Common.Encoding
{
    public sealed class Utf16LeNoBom : System.Text.UnicodeEncoding
    {
        private Utf16LeNoBom()
            : base(bigEndian: false, byteOrderMark: false)
        {
        }

        public static Utf16LeNoBom Instance { get; } = new Utf16LeNoBom();

        public override string EncodingName => "UTF-16 LE without BOM";

        public override string WebName => "utf-16LE";
    }
}
