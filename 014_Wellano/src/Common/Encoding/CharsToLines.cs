/*
 * Binds DataToLines to chars: Cr and Lf are '\r' and '\n', and TokenSize is 2, the byte size of a
 * char used in block copies.
 */
namespace Wellano.Common.Encoding
{
    public sealed class CharsToLines : DataToLines<char>
    {
        public CharsToLines()
        {
        }

        /// <summary>
        /// Replaces Lf, which changes the token SplitToken splits on and the second half of the
        /// pair SplitCrLf looks for.
        /// </summary>
        public CharsToLines(char rowDelimiter)
        {
            this.Lf = rowDelimiter;
        }

        protected override char Cr { get; } = '\r';

        protected override char Lf { get; } = '\n';

        protected override int TokenSize { get; } = 2;
    }
}
