using System;

namespace Wellano.Common
{
    /// <summary>
    /// Thrown when a string or collection argument is null or empty.
    /// </summary>
    public sealed class ArgumentNullOrEmptyException : ArgumentException
    {
        public ArgumentNullOrEmptyException(string paramName)
            : base("Value cannot be null or empty.", paramName)
        {
        }
    }
}
