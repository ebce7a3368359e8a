/*
 * A single shared big-endian UTF-16 encoding whose preamble is the FE FF byte order mark; its
 * WebName is reported as plain "utf-16".
 */
using System.Text;

namespace Wellano.Common.Encoding
{
    public sealed class Utf16BeBom : UnicodeEncoding
    {
        private Utf16BeBom()
            : base(bigEndian: true, byteOrderMark: true)
        {
        }

        public static Utf16BeBom Instance { get; } = new Utf16BeBom();

        public override string EncodingName => "UTF-16 BE with BOM";

        public override string WebName => "utf-16";
    }
}
