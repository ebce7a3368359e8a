/*
 * Single-object IStore for Permission with no storage behind it. Each of its four calls returns a
 * completed task and never alters the Permission passed in.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Stores;

namespace Tests.Core.Stores;

public class SinglePermissionStoreDummy
    : IStore<Permission>
{
    public Task PutAsync(FileMode fileMode, Permission instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task GetAsync(Permission instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Answers true every time, so callers never reach a not-found branch through this store.
    /// </summary>
    public Task<bool> TryGetAsync(Permission instance, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Creates nothing and reads nothing, so the Permission keeps the values the caller gave it.
    /// </summary>
    public Task GetOrCreateAsync(Permission instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
