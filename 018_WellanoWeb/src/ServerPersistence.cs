/*
 * Exposes the three stores given at construction behind IServerStores and forwards each call to
 * them without caching anything.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Web;

/// <summary>
/// Server storage put together from a permission store, a log store and a settings store.
/// </summary>
public class ServerPersistence<T>(IStore<Permission> permission, INamedTextStore<ValidLogPath> logs, IStore<T> general) : IServerStores<T> where T : WebGeneralSettings, new()
{
    public IStore<Permission> Permission() => permission;
    public IStore<T> General() => general;
    public IEnumerable<ValidLogPath> ListLogs(CancellationToken cancellationToken) => logs.ListNames();
    public Task<string> ReadLogAsync(ValidLogPath name, CancellationToken cancellationToken) => logs.GetAllTextAsync(name, cancellationToken);
    public INamedTextStore<ValidLogPath> LogStore() => logs;

    /// <summary>
    /// Returns a new Permission that the permission store's GetAsync fills; whatever GetAsync
    /// leaves in it, defaults included, is what the caller gets.
    /// </summary>
    public async Task<Permission> ReadPermissionAsync(CancellationToken cancellationToken)
    {
        var p = new Permission();
        await permission.GetAsync(p, cancellationToken);
        return p;
    }
}
