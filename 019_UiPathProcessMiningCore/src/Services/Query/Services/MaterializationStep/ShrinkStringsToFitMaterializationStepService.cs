/*
 * Lowers the declared length of each existing text column in every table still in the data model;
 * the step order adds this step for SQL Server only. For each such table it runs one aggregate
 * query for the longest stored value per text column. It then creates or replaces a view that
 * casts those columns to a shorter text type and passes the other existing columns through, and
 * points the table's TableFqns entry at that view. Tables without text columns keep their original
 * entry. The result is a copy of the incoming details with the updated TableFqns.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;
using CreateOrReplaceViewFromQuery = UiPath.ProcessMining.Core.Services.Query.Ast.CreateOrReplaceViewFromQuery;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Optimizes the table schema by reducing the max length of strings to the actual table.
/// This only works on SQL Server.
/// </summary>
public class ShrinkStringsToFitMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;

    public ShrinkStringsToFitMaterializationStepService(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = _appModelProviderService.FromDto(
            context.AppModelDto,
            new AppModelDetails(context.QmDetailsDto, null),
            false);

        var tableFqns = context.QmDetailsDto.GetTableFqns();

        foreach (var table in application.Tables.Values.Where(t => !t.IsDeletedFromDataModel))
        {
            // Only fields that exist and have Text type are shrunk; every other existing column is
            // copied into the view unchanged.
            var stringFields = table.ColumnFields.Values.Where(f => f.Exists && f.DatabaseType == ColumnDataType.Text).ToList();
            var viewName = $"shrinktofit_{table.Id}".QmPrefixed();

            if (stringFields.Count == 0)
            {
                continue;
            }

            // Find max lengths for each string field
            var maxLengthAnalysisQuery = new SelectClause(
                distinct: null,
                columns: stringFields.Select(
                    field => new ColumnExpression(new Max(new DataLength(field.ToColumnReference)), new ColumnAlias(field.Id.Value)))
                    .ToList(),
                from: new From(new TableName(table.Fqn)),
                where: null);

            // The aggregate has no GROUP BY, so it returns one row, which Single enforces; the row
            // is read as a dictionary keyed by the field-id aliases, which the length lookups
            // below use.
            var fieldLengths = ((IDictionary<string, object>)(await _queryExecutor.QueryWarehouseAsync<object>(maxLengthAnalysisQuery, cancellationToken))
                .Single())
                .ToDictionary(dict => dict.Key, dict => Convert.ToInt32(dict.Value));

            // Use deduced maxlength to reduce the computation for future steps
            var createview = new CreateOrReplaceViewFromQuery(
                new TableName(viewName),
                new SelectClause(
                    distinct: null,
                    columns:
                        // Reduce the max length of the short strings to reduce computation downstream
                        stringFields.Select(column => new ColumnExpression(
                            Expression: new Cast(column.ToColumnReference, new DataTypeText(new ConstantInteger(Math.Max(fieldLengths[column.Id.Value] / 2, 1)))),
                            Alias: new ColumnAlias(column.Column)))
                        // Re-select the other columns
                        .Union(table.ColumnFields.Where(f => f.Value.Exists).Where(f => !stringFields.Select(sf => sf.Id).Contains(f.Key)).Select(column =>
                            new ColumnExpression(
                                Expression: column.Value.ToColumnReference,
                                Alias: null)))
                        .ToList(),
                    from: new From(new TableName(table.Fqn)),
                    where: null),
                ReplaceMode.Replace);

            // The view casts each text column to half its largest DATALENGTH, floored at 1: a
            // longest value of 40 bytes gives length 20, and 0 or 1 byte gives 1. Text columns
            // keep their column names through aliases, and the other columns follow with no alias.
            await _queryExecutor.ExecuteWarehouseAdminCommandAsync(createview, cancellationToken);

            // Later lookups of this table through the returned TableFqns resolve to the view
            // rather than the source table.
            tableFqns[table.Id] = viewName;
        }

        return context.QmDetailsDto with
        {
            TableFqns = tableFqns
        };
    }
}
