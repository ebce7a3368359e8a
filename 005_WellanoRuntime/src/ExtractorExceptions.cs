using System;

namespace Wellano.Runtime
{
    /// <summary>
    /// An error the extractor reported itself; its message is the extractor's text.
    /// </summary>
    public class ExtractorHandledErrorException : Exception
    {
        public ExtractorHandledErrorException(string? message) : base(message)
        {
        }
    }

    /// <summary>
    /// An external extractor process that ended with a non-zero exit code.
    /// </summary>
    public class ExternalExtractorException : Exception
    {
        public int ExitCode { get; }

        public ExternalExtractorException(int exitCode, string? errorOutput)
            : base($"The extractor process exited with code {exitCode}: {errorOutput}")
        {
            ExitCode = exitCode;
        }
    }
}
