/*
 * Returns a delegate that creates and opens a new Snowflake connection from the given string on
 * each call; the caller receives the open connection and must dispose it.
 */
using Snowflake.Data.Client;

using System.Data;

using UiPath.ProcessMining.Core.Services;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public class SnowflakeConnectionFactory : IWarehouseConnectionFactory
{
    public Func<Task<IDbConnection>> GetConnectionFactoryFunc(string connectionString) => async () =>
    {
        var conn = new SnowflakeDbConnection { ConnectionString = connectionString };
        await conn.OpenAsync();
        return conn;
    };
}
