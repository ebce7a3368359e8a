/*
 * Declares the warehouse query executor contract, plus helpers that qualify names in a query tree
 * before it runs. TransformSchema wraps every non-reserved table, sequence and temporary table
 * name in a SchemaLevelResource for the given schema. TransformDatabase wraps each
 * SchemaLevelResource in a DatabaseLevelResource, so it only has nodes to change once
 * TransformSchema has run. The extension methods fix the result row type for select clauses and
 * for describe-columns and describe-tables queries.
 */
using System.Data;

using Dapper;

using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public interface IQueryExecutor
{
    Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken);
    Task ExecuteWarehouseAdminCommandAsync(IStatement statement, CancellationToken cancellationToken);

    Task<(IDbConnection Connection, CommandDefinition CommandDef)> GetConnectionAndCommandAsync(IQuery query,
        CancellationToken cancellationToken);

    Task<T> TryExecuteWarehouseQueryAsync<T>(Func<Task<T>> func);

    /// <summary>
    /// Reserved names are left unqualified. For example, with schema s, a non-reserved table name t
    /// becomes SchemaLevelResource(s, t), and the same rule applies to sequence and temporary table
    /// names.
    /// </summary>
    public static T TransformSchema<T>(string schemaName, T root) where T : INode =>
        root.Transform<T, TableName>(node =>
                QueryConstants.IsReservedName(node.Value)
                    ? node
                    : new SchemaLevelResource(schemaName, node.Value)
            )
            .Transform<T, SequenceName>(node

                => QueryConstants.IsReservedName(node.Value)
                    ? node
                    : new SchemaLevelResource(schemaName, node.Value)
            )
            .Transform<T, TemporaryTableName>(node
                => QueryConstants.IsReservedName(node.Value)
                    ? node
                    : new SchemaLevelResource(schemaName, node.Value)
            );

    /// <summary>
    /// Example: with dbName d, SchemaLevelResource(s, t) becomes DatabaseLevelResource(d, s, t);
    /// names that were never schema-qualified stay as they are.
    /// </summary>
    public static T TransformDatabase<T>(string dbName, T root) where T : INode =>
        root.Transform<T, SchemaLevelResource>(node =>
                new DatabaseLevelResource(dbName, node.Schema, node.Value)
            );
}

public static class QueryExecutorExtensions
{
    public static async Task<IEnumerable<T>> QueryWarehouseAsync<T>(this IQueryExecutor self,
        SelectClause selectClause,
        CancellationToken cancellationToken) =>
        await self.QueryWarehouseAsync<T>(selectClause, cancellationToken);

    /// <summary>
    /// The columns of the described tables, one row each.
    /// </summary>
    public static Task<IEnumerable<DescribeColumns.ColumnInfo>> QueryWarehouseAsync(this IQueryExecutor self,
        DescribeColumns describe, CancellationToken cancellationToken) =>
        self.QueryWarehouseAsync<DescribeColumns.ColumnInfo>(describe, cancellationToken);

    /// <summary>
    /// The described tables that exist, with whether each is a table or a view.
    /// </summary>
    public static Task<IEnumerable<DescribeTables.TableInfo>> QueryWarehouseAsync(this IQueryExecutor self,
        DescribeTables describe, CancellationToken cancellationToken) =>
        self.QueryWarehouseAsync<DescribeTables.TableInfo>(describe, cancellationToken);
}
