/*
 * Wraps the encoding that Encoding.GetEncoding returns for a code page and forwards every
 * overridden member to it, so callers get that encoding's behaviour through an instance of this
 * class. The constructor also copies the inner encoding's encoder and decoder fallbacks into the
 * base class's private fields by reflection, so the base's own fallback state matches the inner
 * encoding. Encoders, decoders and clones come straight from the inner encoding and are not
 * wrapped.
 */
using System;
using System.Text;

namespace Wellano.Common.Encoding
{
    /// <summary>
    /// We need this wrapper, because some encodings are not serializable.
    /// </summary>
    public class CodepageWrapper : System.Text.Encoding
    {
        private readonly System.Text.Encoding encoding;

        /// <summary>
        /// GetEncoding throws for a code page the runtime does not provide, before any reflection
        /// runs. Each GetField looks up a non-public field of System.Text.Encoding by name. If the
        /// running framework has no field of that name, GetField returns null and the constructor
        /// throws InvalidOperationException.
        /// </summary>
        public CodepageWrapper(int codepage)
            : base(codepage)
        {
            this.encoding = System.Text.Encoding.GetEncoding(codepage);

            (typeof(System.Text.Encoding).GetField("encoderFallback", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) ?? throw new InvalidOperationException())
                .SetValue(this, this.encoding.EncoderFallback);
            (typeof(System.Text.Encoding).GetField("decoderFallback", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) ?? throw new InvalidOperationException())
                .SetValue(this, this.encoding.DecoderFallback);
        }

        /// <summary>
        /// These four array overloads are Encoding's abstract members. The remaining overrides
        /// forward as well, so pointer, string and array calls all reach the inner encoding rather
        /// than the base defaults.
        /// </summary>
        public override int GetByteCount(char[] chars, int index, int count)
        {
            return this.encoding.GetByteCount(chars, index, count);
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            return this.encoding.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return this.encoding.GetCharCount(bytes, index, count);
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            return this.encoding.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
        }

        public override int GetMaxByteCount(int charCount)
        {
            return this.encoding.GetMaxByteCount(charCount);
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return this.encoding.GetMaxCharCount(byteCount);
        }

        public override string BodyName => this.encoding.BodyName;

        /// <summary>
        /// Clones the inner encoding, not this wrapper, so the copy has the inner encoding's type.
        /// </summary>
        public override object Clone()
        {
            return this.encoding.Clone();
        }

        public override int CodePage => this.encoding.CodePage;

        public override string EncodingName => this.encoding.EncodingName;

        /// <summary>
        /// Equality and the hash code are the inner encoding's: value is compared by the inner
        /// encoding's own Equals rules, and GetHashCode matches those rules.
        /// </summary>
        public override bool Equals(object? value)
        {
            return this.encoding.Equals(value);
        }

        public override unsafe int GetByteCount(char* chars, int count)
        {
            return this.encoding.GetByteCount(chars, count);
        }

        public override int GetByteCount(char[] chars)
        {
            return this.encoding.GetByteCount(chars);
        }

        public override int GetByteCount(string s)
        {
            return this.encoding.GetByteCount(s);
        }

        public override unsafe int GetBytes(char* chars, int charCount, byte* bytes, int byteCount)
        {
            return this.encoding.GetBytes(chars, charCount, bytes, byteCount);
        }

        public override byte[] GetBytes(char[] chars)
        {
            return this.encoding.GetBytes(chars);
        }

        public override byte[] GetBytes(char[] chars, int index, int count)
        {
            return this.encoding.GetBytes(chars, index, count);
        }

        public override byte[] GetBytes(string s)
        {
            return this.encoding.GetBytes(s);
        }

        public override int GetBytes(string s, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            return this.encoding.GetBytes(s, charIndex, charCount, bytes, byteIndex);
        }

        public override unsafe int GetCharCount(byte* bytes, int count)
        {
            return this.encoding.GetCharCount(bytes, count);
        }

        public override int GetCharCount(byte[] bytes)
        {
            return this.encoding.GetCharCount(bytes);
        }

        public override unsafe int GetChars(byte* bytes, int byteCount, char* chars, int charCount)
        {
            return this.encoding.GetChars(bytes, byteCount, chars, charCount);
        }

        public override char[] GetChars(byte[] bytes)
        {
            return this.encoding.GetChars(bytes);
        }

        public override char[] GetChars(byte[] bytes, int index, int count)
        {
            return this.encoding.GetChars(bytes, index, count);
        }

        /// <summary>
        /// Returned decoders and encoders come from the inner encoding and use its fallbacks.
        /// </summary>
        public override Decoder GetDecoder()
        {
            return this.encoding.GetDecoder();
        }

        public override Encoder GetEncoder()
        {
            return this.encoding.GetEncoder();
        }

        public override int GetHashCode()
        {
            return this.encoding.GetHashCode();
        }

        /// <summary>
        /// The preamble is whatever the inner encoding emits.
        /// </summary>
        public override byte[] GetPreamble()
        {
            return this.encoding.GetPreamble();
        }

        public override string GetString(byte[] bytes)
        {
            return this.encoding.GetString(bytes);
        }

        public override string GetString(byte[] bytes, int index, int count)
        {
            return this.encoding.GetString(bytes, index, count);
        }

        public override string HeaderName => this.encoding.HeaderName;

        public override bool IsAlwaysNormalized(NormalizationForm form)
        {
            return this.encoding.IsAlwaysNormalized(form);
        }

        public override bool IsBrowserDisplay => this.encoding.IsBrowserDisplay;

        public override bool IsBrowserSave => this.encoding.IsBrowserSave;

        public override bool IsMailNewsDisplay => this.encoding.IsMailNewsDisplay;

        public override bool IsMailNewsSave => this.encoding.IsMailNewsSave;

        public override bool IsSingleByte => this.encoding.IsSingleByte;

        public override string ToString()
        {
            return this.encoding.ToString();
        }

        public override string WebName => this.encoding.WebName;

        public override int WindowsCodePage => this.encoding.WindowsCodePage;
    }
}
