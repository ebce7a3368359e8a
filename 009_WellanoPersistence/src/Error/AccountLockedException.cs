/*
 * Thrown when a locked account tries to authenticate; it derives from AuthenticationException, and
 * the user name is formatted into the message with invariant culture.
 */
using System.Globalization;
using System.Security.Authentication;

namespace Wellano.Persistence.Error;

public sealed class AccountLockedException : AuthenticationException
{
    public AccountLockedException(in string userName) : base(
        string.Format(CultureInfo.InvariantCulture, "User '{0}' has been locked by the administrator.", userName))
    {
    }
    public AccountLockedException() : base("User has been locked by the administrator.")
    {
    }
}
