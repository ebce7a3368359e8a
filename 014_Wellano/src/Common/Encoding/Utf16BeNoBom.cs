/*
 * A single shared big-endian UTF-16 encoding with an empty preamble; the private constructor keeps
 * Instance the only object of this type.
 */
using System.Text;

namespace Wellano.Common.Encoding
{
    public sealed class Utf16BeNoBom : UnicodeEncoding
    {
        private Utf16BeNoBom()
            : base(bigEndian: true, byteOrderMark: false)
        {
        }

        public static Utf16BeNoBom Instance { get; } = new Utf16BeNoBom();
        
        public override string EncodingName => "UTF-16 BE without BOM";
    }
}
