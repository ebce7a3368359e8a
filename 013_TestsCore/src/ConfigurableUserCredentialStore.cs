using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Tests.Core;

/// <summary>
/// User credentials configured per user; only the users named as successful can log in.
/// </summary>
public class ConfigurableUserCredentialStore(
    IEnumerable<(ValidPath, Action<UserCredentials>)> items,
    IEnumerable<ValidPath> successfulLogins)
    : ConfigurableTestStore<UserCredentials>(items.Select(static i => (i.Item1, (Action<UserCredentials>?)i.Item2))), ICustomAuthentication
{
    private readonly HashSet<ValidPath> successful = successfulLogins.ToHashSet();

    public async Task AuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
    {
        if (!await TryAuthenticateCustomAsync(userName, password, cancellationToken))
            throw new UnauthorizedAccessException($"Login of `{userName}` failed.");
    }

    public Task<bool> TryAuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
        => Task.FromResult(successful.Contains(ValidPath.FromRawName(userName)));
}
