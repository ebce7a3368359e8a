/*
 * User store for tests in which writes complete without effect and lookups report success without
 * loading data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Tests.Core.Stores;

public class UserStoreDummy : INamedStore<ValidPath, User>
{
    /// <summary>
    /// Nothing is stored, so a later lookup cannot return what was put here.
    /// </summary>
    public Task PutAsync(ValidPath path, FileMode fileMode, User instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task GetAsync(ValidPath path, User instance, CancellationToken cancellationToken)
    {
        // The passed instance is left as the caller built it.
        return Task.CompletedTask;
    }

    /// <summary>
    /// String-keyed overload answering the same as the ValidPath one below, so either path type
    /// yields true.
    /// </summary>
    public Task<bool> TryGetAsync(string path, User instance, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    public Task PutAllTextAsync(ValidPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    public Task<bool> TryGetAsync(ValidPath path, User instance, CancellationToken cancellationToken)
    {
        // True tells the caller a user was found, yet instance is not filled, so tests relying on
        // this see the User exactly as they constructed it.
        return Task.FromResult(true);
    }

    public Task<string> GetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    public Task<string?> TryGetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    public IEnumerable<ValidPath> ListNames()
    {
        throw new NotImplementedException();
    }

    public IEnumerable<ValidPath> ListNamesRecursive()
    {
        throw new NotImplementedException();
    }

    public Task DeleteAsync(ValidPath path, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }
}
