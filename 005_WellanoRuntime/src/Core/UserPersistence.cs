/*
 * Stores users in one named store and their password credentials in another, both keyed by
 * ValidPath. Login recomputes the PBKDF2 hash of the submitted password with the stored salt,
 * iteration count and algorithm. It then compares the result with the stored hash using a
 * constant-time helper. After a successful login on an older hash setting, the credential record
 * is rewritten.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common.Security;
using Wellano.Persistence;
using Wellano.Persistence.Authentication;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;

namespace Wellano.Runtime.Core;

public class UserPersistence : IUserStores, ICustomAuthentication
{
    private readonly DirectoryPathMapping rootDir;

    private readonly INamedStore<ValidPath, User> general;
    private readonly INamedStore<ValidPath, UserCredentials> credentials;

    public UserPersistence(
        DirectoryPathMapping rootDir,
        INamedStore<ValidPath, User> general,
        INamedStore<ValidPath, UserCredentials> credentials)
    {
        this.general = general;
        this.credentials = credentials;
        this.rootDir = rootDir;
    }

    public Task<User> ReadGeneralAsync(ValidPath name, CancellationToken cancellationToken)
    {
        return general.ReadAsync(name, cancellationToken);
    }

    public INamedStore<ValidPath, User> General()
    {
        return general;
    }

    public IEnumerable<ValidPath> Names()
    {
        return general.ListNames();
    }

    public async Task AuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
    {
        if (!await TryAuthenticateCustomAsync(userName, password, cancellationToken))
            throw new InvalidCredentialException();
    }

    public async Task<bool> TryAuthenticateCustomAsync(string userName, string password,
        CancellationToken cancellationToken)
    {
        var userPath = ValidPath.FromRawName(userName);
        var creds = new UserCredentials();
        // An unknown user name yields false, the same as a wrong password.
        if (!await credentials.TryGetAsync(userPath, creds, cancellationToken)) return false;

        var d = Pbkdf2Hash.Compute(password, creds.Salt, 32, creds.Iterations, creds.Algorithm);
        var isLoggedIn = InfoSecHelper.EqualsConstTime(d, creds.Password);
        // Rehash only on success, and only when the stored iteration count isn't 1000000 or the
        // algorithm isn't the default. The new record uses the two-argument Compute with the same
        // salt.
        if (isLoggedIn && (creds.Iterations != 1000000 ||
                           creds.Algorithm != Pbkdf2Hash.DefaultAlgorithm))
        {
            var nc = new UserCredentials(Pbkdf2Hash.Compute(password, creds.Salt), creds.Salt);
            // CancellationToken.None keeps the caller's token from cancelling the rewrite once the
            // password has been checked.
            await credentials.PutAsync(userPath, FileMode.Truncate, nc, CancellationToken.None);
        }

        return isLoggedIn;
    }
}
