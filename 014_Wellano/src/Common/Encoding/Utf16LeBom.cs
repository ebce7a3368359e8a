/*
 * A single shared little-endian UTF-16 encoding whose preamble is the FF FE byte order mark; only
 * its EncodingName is changed.
 */
namespace Wellano.Common.Encoding
{
    public sealed class Utf16LeBom : System.Text.UnicodeEncoding
    {
        private Utf16LeBom()
            : base(bigEndian: false, byteOrderMark: true)
        {
        }

        public static Utf16LeBom Instance { get; } = new Utf16LeBom();
        
        public override string EncodingName => "UTF-16 LE with BOM";
    }
}
