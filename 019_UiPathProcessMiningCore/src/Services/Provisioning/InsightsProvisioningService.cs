/*
 * Builds Snowflake dynamic tables in the main database under a schema named "DT_" plus the staging
 * database name, and grants the configured query role SELECT on each. Settings come from three
 * option sets: the default one gives the database and role, "InsightsStagingDb" the source
 * database and schema, and "Provisioning" the warehouse. Each of these names is passed through
 * CheckValidIdentifier before it is interpolated into SQL. Work runs in order: admin connection,
 * schema, one table per creationMatrix entry, then the robot-log message count table. Any nonzero
 * ExecuteAsync result raises DataWarehouseException and stops the remaining steps.
 */
using Dapper;
using Microsoft.Extensions.Options;
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Warehouse;
using UiPath.ProcessMining.Database.Snowflake;
using static UiPath.ProcessMining.Core.ExternalDatabaseStructure.Insights;

namespace UiPath.ProcessMining.Core.Services.Provisioning;

[ExcludeFromCodeCoverage]
public class InsightsProvisioningService
{
    private readonly IWarehouseConnectionPool _warehouseConnectionPool;
    private readonly IOptionsSnapshot<SnowflakeOptions> _options;

    public InsightsProvisioningService(
        IWarehouseConnectionPool warehouseConnectionPool,
        IOptionsSnapshot<SnowflakeOptions> options)
    {
        _warehouseConnectionPool = warehouseConnectionPool;
        _options = options;
    }

    /// <summary>
    /// Each key names both the source table and the new dynamic table; the last column in its list
    /// drives the 30-day filter, so every list must be non-empty, because Last() throws on an empty
    /// list.
    /// </summary>
    public async Task ProvisionInsightsDynamicTables(Dictionary<ExternalTable, List<ExternalColumn>> creationMatrix)
    {
        var pmcDbOptions = _options.Value;
        var insightsDbOptions = _options.Get("InsightsStagingDb");
        var provisioningOptions = _options.Get("Provisioning");

        var pmcDb = ((string)pmcDbOptions.Db).CheckValidIdentifier();
        var targetWarehouse = ((string)provisioningOptions.Warehouse).CheckValidIdentifier();
        var insightsDb = ((string)insightsDbOptions.Db).CheckValidIdentifier();
        var insightsDbSchema = ((string)insightsDbOptions.Schema).CheckValidIdentifier();
        var queryRole = ((string)pmcDbOptions.Role).CheckValidIdentifier();
        // For example, a staging database named INSIGHTS gives the schema DT_INSIGHTS.
        var schema = $"DT_{insightsDb}";

        var connection = await _warehouseConnectionPool.GetAdminConnection(targetWarehouse);

        // A null admin connection is reported with an empty string in the exception's second
        // argument.
        if (connection == null)
            throw new DataWarehouseException("Failed to create connection to warehouse!", string.Empty, pmcDb, schema);

        var createSchemaResponse =
            await connection.ExecuteAsync($"CREATE SCHEMA IF NOT EXISTS \"{pmcDb}\".\"{schema}\";");

        // Any nonzero affected-row count from the schema statement is treated as failure.
        if (createSchemaResponse != 0)
            throw new DataWarehouseException("Schema creation failed!", string.Empty, pmcDb, schema);

        foreach (var pair in creationMatrix)
        {
            // Column names are qualified by the table name: a table Jobs with columns A and B
            // gives "Jobs"."A", "Jobs"."B".
            var columns = string.Join(", ", pair.Value.Select(c => $"\"{(string)pair.Key}\".\"{c.ColumnName}\""));
            // The source is read with a 15-minute lag, the first fill is left to the refresh
            // schedule, and only rows whose last listed column is within 30 days of GETDATE() are
            // kept.
            var query = $@"
                CREATE DYNAMIC TABLE IF NOT EXISTS ""{pmcDb}"".""{schema}"".""{(string)pair.Key}""
                    TARGET_LAG = '15 minutes'
                    WAREHOUSE = '{targetWarehouse}'
                    REFRESH_MODE = auto
                    INITIALIZE = on_schedule
                    AS (
                        SELECT
                            {columns}
                        FROM
                            ""{insightsDb}"".""{insightsDbSchema}"".""{(string)pair.Key}""
                        WHERE
                            ""{(string)pair.Key}"".""{pair.Value.Last().ColumnName}"" > DATEADD(DAY, -30, GETDATE()));";
            await CreateAndGrantPermissionToDynamicTableAsync(new CommandDefinition(query), connection, queryRole,
                pair.Key, pmcDb, schema);
        }


        // The column names are joined unquoted, and the same string serves both SELECT and GROUP
        // BY, so the two lists always match.
        var robotLogsV2Columns = string.Join(", ",
            ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.TenantKey.ColumnName,
            ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.OrganizationUnitId.ColumnName,
            ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.ProcessName.ColumnName);

        // Counts distinct robot log messages per tenant, organization unit and process over the
        // last 30 days of LastModified, refreshed with a 30-minute lag.
        var queryRobotlogsV2 = $@"
            CREATE DYNAMIC TABLE IF NOT EXISTS ""{pmcDb}"".""{schema}"".""{ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.TableName}""
                TARGET_LAG = '30 minutes'
                WAREHOUSE = '{targetWarehouse}'
                REFRESH_MODE = auto
                INITIALIZE = on_schedule
                AS (
                    SELECT
                        {robotLogsV2Columns},
                        COUNT(DISTINCT {RobotLogs.Message.ColumnName}) AS {ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.NumberOfUniqueMessages.ColumnName}
                    FROM
                        ""{insightsDb}"".""{insightsDbSchema}"".""{RobotLogs.TableName}""
                    WHERE
                        ""{RobotLogs.TableName}"".""{RobotLogs.LastModified.ColumnName}"" > DATEADD(DAY, -30, GETDATE())
                    GROUP BY {robotLogsV2Columns});";

        await CreateAndGrantPermissionToDynamicTableAsync(new CommandDefinition(queryRobotlogsV2), connection,
            queryRole, ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.TableName, pmcDb, schema);
    }

    /// <summary>
    /// Runs the create statement, then grants SELECT to the role, treating a nonzero result from
    /// either as failure; the grant is never reached if creation fails.
    /// </summary>
    private static async Task CreateAndGrantPermissionToDynamicTableAsync(CommandDefinition cd,
        System.Data.IDbConnection connection, string queryRole, string dynamicTable, string pmcDatabase,
        string schema)
    {
        var createDynamicTable = await connection.ExecuteAsync(cd);

        if (createDynamicTable != 0)
            throw new DataWarehouseException($"Dynamic table {dynamicTable} creation failed in {pmcDatabase}!",
                string.Empty, pmcDatabase, schema);

        // Unlike the quoted table path, the role name is interpolated without quotes.
        var query = $@"
                GRANT SELECT ON DYNAMIC TABLE ""{pmcDatabase}"".""{schema}"".""{dynamicTable}"" TO ROLE {queryRole};";
        var grantSelect = await connection.ExecuteAsync(new CommandDefinition(query));

        if (grantSelect != 0)
            throw new DataWarehouseException(
                $"Failed to grant SELECT to {queryRole} on {dynamicTable} in {pmcDatabase}!", string.Empty,
                pmcDatabase, schema);
    }
}
