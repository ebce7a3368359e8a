/*
 * Gives the server, database, schema and role that belong to a stage in the SQL Server warehouse.
 * The server and database are parsed once at construction from the connection string in the
 * data-warehouse option set. Schema and role names are derived from each stage id on request.
 */
using System.Data.Common;
using Microsoft.Data.SqlClient;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Database.SqlServer;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public class SqlDataWarehouseInfoService : IDataWarehouseInfoService
{
    private readonly Microsoft.Extensions.Logging.ILogger<SqlDataWarehouseInfoService> _logger;
    private readonly string _server;
    private readonly string _database;

    public SqlDataWarehouseInfoService(
        IOptionsSnapshot<SqlServerOptions> options,
        Microsoft.Extensions.Logging.ILogger<SqlDataWarehouseInfoService> logger)
    {
        _logger = logger;

        var config = options.Get(Core.Entities.Statics.Options.DataWarehouseOptionsName);
        _logger.LogDebug("Server options: {ServerOptions}", config.ToString());

        // DbConnectionStringBuilder matches keys case-insensitively, so "server" and "Server" both
        // work in the lookups below.
        DbConnectionStringBuilder builder = new() { ConnectionString = config.ConnectionString };
        // For example, "tcp:host,1433" becomes "host,1433"; the port part stays.
        _server = StripTcpFromServer(GetServer(builder));
        _database = GetDatabase(builder);

    }

    public DataWarehouseInfo GetDataWarehouseInfo(StageId id)
    {
        var schema = GetDatabaseSchemaName(id);
        _logger.LogInformation("Connection for app: {StageId} uses schema {Schema}", id, schema);

        return new DataWarehouseInfo(_server, _database, GetDatabaseSchemaName(id), GetDatabaseRoleName(id));
    }

    /// <summary>
    /// Hyphens in the stage id become underscores, so a stage id whose text is "a-b-c" gives schema
    /// "schema_a_b_c" and role "role_a_b_c".
    /// </summary>
    static string GetDatabaseSchemaName(StageId stageId) => "schema_" + NormalizeStageId(stageId);
    static string GetDatabaseRoleName(StageId stageId) => "role_" + NormalizeStageId(stageId);
    static string NormalizeStageId(StageId stageId) => stageId.ToString().Replace('-', '_');

    private static readonly string _tcpPrefix = "tcp:";

    /// <summary>
    /// The match is case-sensitive, so an upper-case "TCP:" prefix is kept.
    /// </summary>
    private static string StripTcpFromServer(string server) => server.StartsWith(_tcpPrefix) ? server[_tcpPrefix.Length..] : server;

    /// <summary>
    /// Checks the server keyword and its aliases in a fixed order; the first one present wins, and
    /// none present gives an empty string.
    /// </summary>
    private static string GetServer(DbConnectionStringBuilder connection)
    {
        if (connection.TryGetValue("Server", out var server))
            return (string)server;
        if (connection.TryGetValue("Address", out var address))
            return (string)address;
        if (connection.TryGetValue("Addr", out var addr))
            return (string)addr;
        if (connection.TryGetValue("Network Address", out var networkAddress))
            return (string)networkAddress;
        if (connection.TryGetValue("Data Source", out var dataSource))
            return (string)dataSource;
        return string.Empty;
    }

    /// <summary>
    /// "Initial Catalog" takes precedence over "Database"; neither present gives an empty string.
    /// </summary>
    private static string GetDatabase(DbConnectionStringBuilder connection)
    {
        if (connection.TryGetValue("Initial Catalog", out var initCat))
            return (string)initCat;
        if (connection.TryGetValue("Database", out var database))
            return (string)database;
        return string.Empty;
    }
}
