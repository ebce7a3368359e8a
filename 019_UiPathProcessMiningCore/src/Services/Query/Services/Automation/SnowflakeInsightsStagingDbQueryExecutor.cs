using Dapper;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Warehouse;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// Runs insights queries on Snowflake's insights staging database: names are placed in the
/// database and schema of the "InsightsStagingDb" settings, and the query runs on a warehouse
/// connection.
/// </summary>
public class SnowflakeInsightsStagingDbQueryExecutor(
    IDataQueryCompiler compiler,
    IWarehouseConnectionPool connectionPool,
    IOptionsMonitor<SnowflakeOptions> options) : IInsightsStagingDbQueryExecutor
{
    public async Task<IEnumerable<T>> QueryInsightsAsync<T>(IQuery query, CancellationToken cancellationToken)
    {
        var staging = options.Get("InsightsStagingDb");
        var connection = await connectionPool.GetAsync(string.Empty, cancellationToken);
        return await connection.QueryAsync<T>(compiler.Compile(
            IQueryExecutor.TransformDatabase(staging.Db, IQueryExecutor.TransformSchema(staging.Schema, query)), cancellationToken));
    }
}
