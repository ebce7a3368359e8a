using System.Security.Authentication;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Authentication;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;

namespace Wellano.Web.Authentication;

/// <summary>
/// The users' salted password hashes, one JSON file per user under the path mapping, checked
/// against a given password.
/// </summary>
public sealed class UserCredentialStore : NamedJsonStore<ValidPath, UserCredentials>, ICustomAuthentication
{
    public UserCredentialStore(ILog logger, PathMapping<ValidPath> pathMapping) : base(in logger, in pathMapping)
    {
    }

    public async Task AuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
    {
        if (!await TryAuthenticateCustomAsync(userName, password, cancellationToken))
            throw new InvalidCredentialException();
    }

    /// <summary>
    /// An unknown user is refused like a wrong password.
    /// </summary>
    public async Task<bool> TryAuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
    {
        var credentials = new UserCredentials();
        if (!await TryGetAsync(ValidPath.FromRawName(userName), credentials, cancellationToken))
            return false;
        var hash = Pbkdf2Hash.Compute(password, credentials.Salt, 32, credentials.Iterations, credentials.Algorithm);
        return CryptographicOperations.FixedTimeEquals(hash, credentials.Password);
    }
}
