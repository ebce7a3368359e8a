/*
 * Exception type for table-read failures, carrying a message and optionally the exception that
 * caused it.
 */
using System;

namespace Wellano.Extractors.Table
{
    internal sealed class RfcStreamReadTableException : Exception
    {
        public RfcStreamReadTableException(string message) : base(message) { }

        public RfcStreamReadTableException(string message, Exception innerException) : base(message, innerException) { }
    }
}
