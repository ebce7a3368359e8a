/*
 * Hands out Snowflake connections by opening a new one through the factory on every request;
 * nothing is kept or reused, so Dispose has nothing to release. Ordinary requests use the
 * data-warehouse option set and admin requests use the provisioning set. Both go through the same
 * builder path.
 */
using System.Data;
using UiPath.ProcessMining.Database.Snowflake;
using UiPath.ProcessMining.Core.Entities.Statics;
using Microsoft.Extensions.Options;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public sealed class SnowflakeConnectionPool : IWarehouseConnectionPool, IDisposable
{
    private IWarehouseConnectionFactory _connectionFactory;
    private readonly SnowflakeOptions _baseOptions;
    private readonly SnowflakeOptions _provisioningOptions;

    public SnowflakeConnectionPool(IOptionsMonitor<SnowflakeOptions> snowflakeOptions, IWarehouseConnectionFactory warehouseConnectionFactory)
    {
        _connectionFactory = warehouseConnectionFactory;
        // Both option sets are read once here, so later changes seen by the monitor do not reach
        // this instance.
        _baseOptions = snowflakeOptions.Get(Core.Entities.Statics.Options.DataWarehouseOptionsName);
        _provisioningOptions = snowflakeOptions.Get(Core.Entities.Statics.Options.Provisioning);
    }

    public Task<IDbConnection> GetAsync(string warehouse, CancellationToken cancellationToken) =>
        CreateConnectionIfNotExists(warehouse, _baseOptions);

    public Task<IDbConnection> GetAdminConnection(string warehouse, CancellationToken cancellationToken) =>
        CreateConnectionIfNotExists(warehouse, _provisioningOptions);

    private async Task<IDbConnection> CreateConnectionIfNotExists(string warehouse, SnowflakeOptions snowflakeOptions)
    {
        // A null or empty warehouse falls back to the one configured in the chosen option set.
        warehouse = string.IsNullOrEmpty(warehouse) ? snowflakeOptions.Warehouse : warehouse;
        // The with-copy overrides only the warehouse and leaves the shared options untouched for
        // other calls.
        var cenv = snowflakeOptions with { Warehouse = warehouse };
        SnowflakeConnectionStringBuilder snowflakeConnectionString = new(cenv);
        return await _connectionFactory.GetConnectionFactoryFunc(snowflakeConnectionString.ConnectionString)();
    }

    public void Dispose() { }
}
