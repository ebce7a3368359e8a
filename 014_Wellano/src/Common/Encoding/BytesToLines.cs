namespace Wellano.Common.Encoding
{
    /// <summary>
    /// Splits bytes on CR LF, as CharsToLines does for characters.
    /// </summary>
    public sealed class BytesToLines : DataToLines<byte>
    {
        protected override byte Cr { get; } = (byte)'\r';

        protected override byte Lf { get; } = (byte)'\n';

        protected override int TokenSize { get; } = 1;
    }
}
