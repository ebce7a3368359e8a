/*
 * Runs a query AST for insights and maps each row to T.
 */
using Dapper;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public interface IInsightsQueryExecutor
{
    Task<IEnumerable<T>> QueryInsightsAsync<T>(Ast.IQuery query, CancellationToken cancellationToken);
}
