/*
 * Hands out database connections by warehouse name, with a separate call for admin connections.
 * The pool is IDisposable, so its owner must dispose it.
 */
using System.Data;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

// Warehouse connection pool
public interface IWarehouseConnectionPool : IDisposable
{
    Task<IDbConnection> GetAsync(string warehouse, CancellationToken cancellationToken);
    Task<IDbConnection> GetAdminConnection(string warehouse, CancellationToken cancellationToken = default);
}
