using System;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Will be thrown the structure of a table differs from the metadata
    /// that was extracted before
    /// </summary>
    public class MetadataMismatchException : Exception
    {
        public MetadataMismatchException(string message) : base(message)
        {
        }
    }
}
