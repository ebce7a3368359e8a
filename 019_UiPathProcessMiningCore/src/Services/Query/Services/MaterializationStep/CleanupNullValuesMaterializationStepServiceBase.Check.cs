using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public abstract partial class CleanupNullValuesMaterializationStepServiceBase<T>
{
    /// <summary>
    /// Whether some row of the table holds a null in one of the columns; with no columns there is
    /// nothing to clean up.
    /// </summary>
    private async Task<bool> CheckIfCleanUpIsNeeded(Table table, IEnumerable<ColumnId> columns, CancellationToken cancellationToken)
    {
        var nulls = columns
            .Select(c => table.GetFieldByColumn(c).ToColumnReference)
            .OfType<IExpression>()
            .Select(e => (IBooleanExpression)new IsNullOperator(e))
            .ToList();
        if (nulls.Count == 0)
            return false;

        var count = await queryExecutor.QueryWarehouseAsync<long>(new SelectClause(
            columns: [new ColumnExpression(new CountStar(), new ColumnAlias("nulls"))],
            from: new From(new TableName(table.Fqn)),
            where: new Where(new OrNode(nulls))), cancellationToken);
        return count.Single() > 0;
    }
}
