/*
 * Provides minimal warehouse service and connection pool types that point the query executor at a
 * given schema and a single SQLite connection. It checks that a view-creating admin command and a
 * parameterised grouped query both run through the executor. QueryDomainTests reuses both helper
 * types.
 */
using System.Data;
using Dapper;
using Microsoft.Data.Sqlite;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Warehouse;

namespace UiPath.ProcessMining.Core.Tests;

public class QueryExecutorTests
{
    /// <summary>
    /// Always reports the given schema, data set "app" and warehouse "wh". SetDataSetId returns the
    /// same instance unchanged, so the schema cannot be switched.
    /// </summary>
    internal sealed class Warehouse(string? schema) : IWarehouseExecutionService
    {
        public TenantId TenantId { get; set; }
        public string DataSetId => "app";
        public string SchemaName => schema!;
        public string DatabaseNameTemplate => "";
        public Task<string?> GetExecutingWarehouse(CancellationToken cancellationToken) => Task.FromResult<string?>("wh");
        public IWarehouseExecutionService SetDataSetId(string dataSetId, string? schemaName) => this;
    }

    /// <summary>
    /// Hands out the one connection for both regular and admin use. Dispose does nothing, so the
    /// caller's using statement owns the connection.
    /// </summary>
    internal sealed class Pool(IDbConnection connection) : IWarehouseConnectionPool
    {
        public Task<IDbConnection> GetAsync(string warehouse, CancellationToken cancellationToken) => Task.FromResult(connection);
        public Task<IDbConnection> GetAdminConnection(string warehouse, CancellationToken cancellationToken) => Task.FromResult(connection);
        public void Dispose() { }
    }

    [Fact]
    public async Task StatementsAndQueriesRunInTheRequestSchemaWithBoundParameters()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        // The NL rows are Delft twice and Utrecht, and the view created below keeps only those
        // cities.
        await connection.ExecuteAsync("ATTACH DATABASE ':memory:' AS s; CREATE TABLE s.t (city TEXT, country TEXT); INSERT INTO s.t VALUES ('Delft', 'NL'), ('Delft', 'NL'), ('Gent', 'BE'), ('Utrecht', 'NL')");
        var executor = new QueryExecutor(new Warehouse("s"), new Pool(connection), new DataQueryCompiler(new SnowflakeTransformerService()));

        await executor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceViewFromQuery(new TableName("nl"),
            new SelectClause(columns: [new ColumnExpression(new ColumnReference("t.city"))], from: new From(new TableName("t")),
                where: new Where(new BooleanOperatorEqual(new ColumnReference("t.country"), new ConstantText("NL")))),
            ReplaceMode.None), default);
        // The Delft parameter is bound rather than written into the SQL; over the view it leaves
        // one group, Delft, with a count of 2.
        var result = await executor.QueryWarehouseAsync<(string City, long Count)>(new SelectClause(
            columns: [new ColumnExpression(new ColumnReference("nl.city")), new ColumnExpression(new CountStar(), new ColumnAlias("n"))],
            from: new From(new TableName("nl")),
            where: new Where(new BooleanOperatorEqual(new ColumnReference("nl.city"), new ParameterValue("Delft", new DataTypeText()))),
            groupBy: new GroupBy(new ColumnReference("nl.city"))), default);

        Assert.Equal([("Delft", 2L)], result);
    }
}
