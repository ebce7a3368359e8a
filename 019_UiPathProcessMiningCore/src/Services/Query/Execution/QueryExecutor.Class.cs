using System.Data;

using Dapper;

using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Warehouse;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

/// <summary>
/// Runs trees on the warehouse of the current request: names are qualified with the request's
/// schema, the tree is compiled for the registered dialect and run through Dapper on a pooled
/// connection.
/// </summary>
public class QueryExecutor(
    IWarehouseExecutionService warehouseExecutionService,
    IWarehouseConnectionPool connectionPool,
    IDataQueryCompiler compiler) : IQueryExecutor
{
    public async Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken)
    {
        var (connection, command) = await GetConnectionAndCommandAsync(query, cancellationToken);
        return await TryExecuteWarehouseQueryAsync(() => connection.QueryAsync<T>(command));
    }

    public async Task ExecuteWarehouseAdminCommandAsync(IStatement statement, CancellationToken cancellationToken)
    {
        var warehouse = await warehouseExecutionService.GetExecutingWarehouse(cancellationToken);
        var connection = await connectionPool.GetAdminConnection(warehouse!, cancellationToken);
        var command = compiler.Compile(Qualify(statement), cancellationToken);
        await TryExecuteWarehouseQueryAsync(() => connection.ExecuteAsync(command));
    }

    public async Task<(IDbConnection Connection, CommandDefinition CommandDef)> GetConnectionAndCommandAsync(IQuery query,
        CancellationToken cancellationToken)
    {
        var warehouse = await warehouseExecutionService.GetExecutingWarehouse(cancellationToken);
        var connection = await connectionPool.GetAsync(warehouse!, cancellationToken);
        return (connection, compiler.Compile(Qualify(query), cancellationToken));
    }

    public Task<T> TryExecuteWarehouseQueryAsync<T>(Func<Task<T>> func) => func();

    /// <summary>
    /// Before a data set is chosen there is no schema, and names are left as they are.
    /// </summary>
    private T Qualify<T>(T root) where T : INode =>
        warehouseExecutionService.SchemaName is { } schema ? IQueryExecutor.TransformSchema(schema, root) : root;
}
