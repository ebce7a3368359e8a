/*
 * Generic counterpart for any IJsonSerializable type addressed by a path type derived from
 * ValidPathBase, with no storage behind it. Put and get return completed tasks without reading or
 * changing the instance, and both TryGetAsync overloads answer true.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Tests.Core.Stores;

public class NamedJsonStoreStub<TPath, T> :
    INamedStore<TPath, T>, INamedTextStore<TPath>, IReadOnlyNamedStore<TPath, T>
    where TPath : ValidPathBase, new()
    where T : IJsonSerializable
{
    /// <summary>
    /// Discards the instance, so a later GetAsync for the same path does not hand it back.
    /// </summary>
    public Task PutAsync(TPath path, FileMode fileMode, T instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task GetAsync(TPath path, T instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes a plain string rather than TPath, and the string is never inspected, so the answer is
    /// true even for null or empty input.
    /// </summary>
    public Task<bool> TryGetAsync(string path, T instance, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Gives the same answer as the string overload: true for any path, with instance left
    /// untouched.
    /// </summary>
    public Task<bool> TryGetAsync(TPath path, T instance, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    public Task PutAllTextAsync(TPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }

    public Task<string> GetAllTextAsync(TPath path, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }

    public Task<string> TryGetAllTextAsync(TPath path, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerable<TPath> ListNames()
    {
        throw new System.NotImplementedException();
    }

    public IEnumerable<TPath> ListNamesRecursive()
    {
        throw new System.NotImplementedException();
    }

    public Task DeleteAsync(TPath path, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }
}
