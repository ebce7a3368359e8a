/*
 * Credential store for tests that accepts every write and every login attempt, and reads back
 * empty text with no listed names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Tests.Core.Stores;

public class UserCredentialStoreDummy : ICustomAuthentication
{
    public Task PutAllTextAsync(ValidPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task<string> GetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
    {
        return Task.FromResult(string.Empty);
    }

    /// <summary>
    /// Returns an empty string rather than null, so callers never take a not-found branch.
    /// </summary>
    public Task<string> TryGetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
    {
        return Task.FromResult(string.Empty);
    }

    public IEnumerable<ValidPath> ListNames() => Enumerable.Empty<ValidPath>();

    public IEnumerable<ValidPath> ListNamesRecursive() => Enumerable.Empty<ValidPath>();

    public Task PutAsync(ValidPath path, FileMode fileMode, UserCredentials instance,
        CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Completes without touching instance, so the caller's UserCredentials keep whatever values
    /// they were created with.
    /// </summary>
    public Task GetAsync(ValidPath path, UserCredentials instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task AuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reports success for any user name and password, including empty ones, and the method above
    /// completes without throwing, so login failures cannot be exercised with this dummy.
    /// </summary>
    public Task<bool> TryAuthenticateCustomAsync(string userName, string password, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    public Task DeleteAsync(ValidPath path, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }
}
