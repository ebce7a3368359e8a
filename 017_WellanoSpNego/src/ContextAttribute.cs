/*
 * Names attribute 18, which the authenticator queries for a token handle.
 */
namespace Wellano.SpNego
{
    internal enum ContextAttribute
    {
        AccessToken = 18
    }
}
