/*
 * Checks whether a table exists in the warehouse's current schema by building a query syntax tree
 * against INFORMATION_SCHEMA.TABLES and running it through the query executor. GetTableTypeQuery
 * filters on the schema name from the warehouse execution service and on the given table name, and
 * TableExists treats any returned TABLE_TYPE as proof of existence.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Warehouse;

namespace UiPath.ProcessMining.Core.Services.Query.Services.TableInformation;

public class TableInformationService : ITableInformationService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IWarehouseExecutionService _warehouseExecutionService;

    public TableInformationService(IQueryExecutor queryExecutor, IWarehouseExecutionService warehouseExecutionService)
    {
        _queryExecutor = queryExecutor;
        _warehouseExecutionService = warehouseExecutionService;
    }

    public async Task<bool> TableExists(string tableName, CancellationToken cancellationToken)
    {
        var query = GetTableTypeQuery(tableName);
        // The result is read as strings because only the TABLE_TYPE column is selected.
        var result = await _queryExecutor.QueryWarehouseAsync<string>(query, cancellationToken);
        var tableType = result.FirstOrDefault();
        // FirstOrDefault gives null for an empty result, so no matching row yields false; a row
        // whose TABLE_TYPE is null would also yield false.
        return tableType is not null;
    }

    /// <summary>
    /// Both names are bound as text parameters rather than placed in the query text. The limit of
    /// one row is enough because only presence matters.
    /// </summary>
    IQuery GetTableTypeQuery(string tableName)
    {
        return new SelectClause(
            null,
            [
                new ColumnExpression(
                    new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_TYPE"),
                    null
                )
            ],
            new From(new SchemaLevelResource("INFORMATION_SCHEMA", "TABLES")),
            new Where(
                new AndNode(
                [
                    new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_SCHEMA"),
                        new ParameterValue(_warehouseExecutionService.SchemaName, new DataTypeText())),
                    new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"),
                        new ParameterValue(tableName, new DataTypeText()))
                ])),
            null,
            null,
            null,
            new Limit(new ConstantInteger(1), null)
        );
    }
}
