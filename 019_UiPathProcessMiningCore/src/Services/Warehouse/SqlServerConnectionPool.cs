/*
 * Opens SQL Server warehouse connections. The factory's delegate creates and opens a new
 * SqlConnection each time it is called. The pool builds one connection string from the
 * data-warehouse option set and opens a new connection on every request, for admin requests too.
 * The warehouse argument is only checked for emptiness and does not change the connection string.
 */
using System.Data;


using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;

using UiPath.ProcessMining.Core.Entities.Statics;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Database.SqlServer;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public class SqlWarehouseConnectionFactory : IWarehouseConnectionFactory
{
    public Func<Task<IDbConnection>> GetConnectionFactoryFunc(string connectionString) => async () =>
    {
        var conn = new SqlConnection { ConnectionString = connectionString };
        await conn.OpenAsync();
        return conn;
    };
}

public sealed class SqlWarehouseConnectionPool : IWarehouseConnectionPool, IDisposable
{
    private IWarehouseConnectionFactory _connectionFactory;
    private readonly SqlServerOptions _sqlServerOptions;

    public SqlWarehouseConnectionPool(IOptionsMonitor<SqlServerOptions> options, IWarehouseConnectionFactory warehouseConnectionFactory)
    {
        _connectionFactory = warehouseConnectionFactory;
        _sqlServerOptions = options.Get(Core.Entities.Statics.Options.DataWarehouseOptionsName);
    }

    public Task<IDbConnection> GetAsync(string warehouse, CancellationToken cancellationToken)
    {
        // An empty string raises ArgumentNullException as well, not only null.
        if (string.IsNullOrEmpty(warehouse))
            throw new ArgumentNullException(nameof(warehouse), "'Warehouse' (actually AppId) cannot be null/empty");

        // The string depends only on the options read at construction, so every warehouse value
        // gives the same connection target.
        SqlServerConnectionStringBuilder sqlConnectionString = new(_sqlServerOptions);

        return _connectionFactory.GetConnectionFactoryFunc(sqlConnectionString.ConnectionString)();
    }

    /// <summary>
    /// Returns the admin connection
    /// Is the same as GetAsync
    /// </summary>
    public Task<IDbConnection> GetAdminConnection(string warehouse, CancellationToken cancellationToken)
        => GetAsync(warehouse, cancellationToken);

    /// <summary>
    /// Nothing is held, since each returned connection belongs to its caller.
    /// </summary>
    public void Dispose() { }
}
