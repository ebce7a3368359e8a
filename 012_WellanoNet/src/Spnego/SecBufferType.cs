/*
 * Marks a security buffer as carrying an authentication token, the SSPI token type 2.
 */
#pragma warning disable CS1591
namespace Wellano.Net.Spnego {
    using System.Security;
    using System.Security.Permissions;
    using System.Runtime.ConstrainedExecution;

    internal enum SecBufferType : int {
        Token                           = 2
    }
}
