/*
 * Thrown when a login uses an authentication method that the server configuration has not enabled.
 */
namespace Wellano.Persistence.Error;

public sealed class AuthenticationDisabledException : Exception
{
    public AuthenticationDisabledException() : base("The requested authentication method is not enabled in the server configuration")
    {
    }
}
