/*
 * Swaps tables that contain nulls in required columns for filtered views and points later steps at
 * those views. For each table a subclass picks, Execute matches a data model DTO of type T by name
 * and asks the subclass which columns must be non-null. It then builds a view over the table's
 * existing columns and records the view name under the table id in the returned TableFqns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public abstract partial class CleanupNullValuesMaterializationStepServiceBase<T> : IMaterializationStepService
    where T : DataModelTableDtoBase
{
    private readonly IQueryExecutor queryExecutor;
    private readonly IAppModelProviderService appModelProviderService;
    private readonly IMessageReportingService messages;

    protected CleanupNullValuesMaterializationStepServiceBase(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages)
    {
        this.queryExecutor = queryExecutor;
        this.appModelProviderService = appModelProviderService;
        this.messages = messages;
    }

    protected abstract IEnumerable<Table> GetTables(AppModel application);

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto), true);
        var tables = GetTables(application);
        // When the details carry no data model yet, one is built from the app model DTO.
        var dataModel = context.QmDetailsDto.DataModel ?? context.AppModelDto.CreateDataModel();
        // Keys the DTOs by name, which is matched against table ids below. Two DTOs with the same
        // name make ToDictionary throw.
        var dataModelTables = dataModel.Tables.OfType<T>().ToDictionary(e => e.Name);

        var tableFqns = context.QmDetailsDto.GetTableFqns();

        foreach (var table in tables)
        {
            if (!dataModelTables.TryGetValue(table.Id, out var tableDto))
                continue;

            // A view with no columns cannot be selected, so tables without existing column fields
            // are skipped.
            var columns = table.ColumnFields.Values.Where(f => f.Exists).Select(@field => new ColumnExpression(@field.ToColumnReference)).Distinct().ToArray();

            if (columns.Length == 0)
                continue;

            var columnsToCleanUp = GetColumnsToCleanup(tableDto);

            var hasToBeCleanedUp = await CheckIfCleanUpIsNeeded(table, columnsToCleanUp, cancellationToken);

            if (!hasToBeCleanedUp)
                continue;

            var viewName = Core.Constants.QueryConstants.QmPrefixed($"cleanedup_{table.Id}");

            // Each cleanup column becomes NOT (column IS NULL), and the conditions are joined by
            // AND. For primary key and end, that is NOT(pk IS NULL) AND NOT(end IS NULL), so a row
            // with a null in either is dropped.
            var notNullExpressions = columnsToCleanUp
                .Select(c => table.GetFieldByColumn(c).ToColumnReference)
                .OfType<IExpression>()
                .Select(e => new IsNullOperator(e))
                .Select(e => new Not(e))
                .ToArray();

            // Replace mode lets a repeated run overwrite the view from an earlier run.
            var query = new CreateOrReplaceViewFromQuery(
                new TableName(viewName),
                new SelectClause(
                    null,
                    columns,
                    new From(new TableName(table.Fqn)),
                    new Where(new AndNode(notNullExpressions))),
                ReplaceMode.Replace);

            await queryExecutor.ExecuteWarehouseAdminCommandAsync(query, cancellationToken);

            // Later steps then read the view instead of the raw table.
            tableFqns[table.Id] = viewName;
        }

        // Returns a copy of the details carrying the updated table mapping.
        return context.QmDetailsDto with { TableFqns = tableFqns };
    }

    protected virtual IEnumerable<ColumnId> GetColumnsToCleanup(T tableDto)
    {
        var columns = new List<ColumnId?>
        {
            tableDto.PrimaryKey
        };

        // OfType drops the null entry, so a DTO without a primary key yields no cleanup columns.
        return columns.OfType<ColumnId>();
    }
}
