/*
 * Single-object IStore for an IJsonSerializable type with no storage behind it. Each of its four
 * members completes at once and leaves the instance unmodified.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Json;
using Wellano.Persistence.Stores;

namespace Tests.Core.Stores;

public class SingleJsonStoreStub<T>
    : IStore<T>
    where T : IJsonSerializable
{
    public Task PutAsync(FileMode fileMode, T instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task GetAsync(T instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Always reports that a stored value exists, whatever the instance holds.
    /// </summary>
    public Task<bool> TryGetAsync(T instance, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Neither loads nor creates anything, so instance keeps its caller-supplied state.
    /// </summary>
    public Task GetOrCreateAsync(T instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
