/*
 * Exception that reports an invalid target principal name. Its message is formatted with the
 * invariant culture, and the underlying cause is kept as the inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Wellano.Rpc.Auth
{
    public sealed class TargetPrincipalException : Exception
    {
        public TargetPrincipalException(string targetPrincipalName, Exception innerException)
            : base(FormattableString.Invariant($"Target principal '{targetPrincipalName}' is invalid."), innerException)
        { }
    }
}
