/*
 * Declares a FormatException subtype whose three constructors only forward to the matching base
 * constructors, so callers can catch it apart from other format errors.
 */
using System;

namespace Wellano.Common.Csv
{
    public class CsvFormatException : FormatException
    {
        public CsvFormatException() : base()
        {
        }

        public CsvFormatException(string message) : base(message)
        {
        }

        public CsvFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
