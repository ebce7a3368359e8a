/*
 * Gives access to a server's stores: permissions, general settings of type T, and log files
 * listed, read and stored by ValidLogPath, with the current Permission also readable directly.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Web;

public interface IServerProvider<T> where T : WebGeneralSettings, new()
{
    IServerStores<T> Server();
}

public interface IServerStores<T> where T : WebGeneralSettings, new()
{
    IStore<Permission> Permission();
    IStore<T> General();
    IEnumerable<ValidLogPath> ListLogs(CancellationToken cancellationToken);
    Task<string> ReadLogAsync(ValidLogPath name, CancellationToken cancellationToken);
    Task<Permission> ReadPermissionAsync(CancellationToken cancellationToken);
    INamedTextStore<ValidLogPath> LogStore();
}
