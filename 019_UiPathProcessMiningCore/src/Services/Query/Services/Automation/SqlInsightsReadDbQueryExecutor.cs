using Dapper;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Warehouse;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// Runs insights queries on SQL Server, where the insights tables are read in the warehouse
/// itself: the query runs as it is on a warehouse connection.
/// </summary>
public class SqlInsightsReadDbQueryExecutor(IDataQueryCompiler compiler, IWarehouseConnectionPool connectionPool)
    : IInsightsStagingDbQueryExecutor
{
    public async Task<IEnumerable<T>> QueryInsightsAsync<T>(IQuery query, CancellationToken cancellationToken)
    {
        var connection = await connectionPool.GetAsync(string.Empty, cancellationToken);
        return await connection.QueryAsync<T>(compiler.Compile(query, cancellationToken));
    }
}
