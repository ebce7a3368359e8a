/*
 * Builds one joined warehouse table for each app table that has foreign keys, combining it with
 * the tables its table graph allows in a simple join, and returns each as an optimization hint.
 * Execute rebuilds the app model from the context DTOs and passes it to MaterializeTables.
 * MaterializeTables creates the tables one at a time, awaiting each create and then a row count
 * before starting the next. The new hints are merged into the existing query-model details.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Telemetry;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class JoinTablesMaterializationStepService : IMaterializationStepService
{
    /// <summary>
    /// A replacement table is named with this prefix followed by the source table's Id.
    /// </summary>
    public static readonly string OptimizedTableNamePrefix = QueryConstants.QmPrefixed("join_");

    public JoinTablesMaterializationStepService(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService,
        MessageReporting.IMessageReportingService messages,
        ITelemetryService telemetryService)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
        _messages = messages;
        _telemetryService = telemetryService;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var appModel = _appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto));
        var optimizationHints = await MaterializeTables(appModel, cancellationToken);
        // Union keeps the existing hints first, then appends new hints that are not equal to any
        // of them under the DTO's equality.
        return context.QmDetailsDto with
        {
            OptimizationHints = context.QmDetailsDto.GetOptimizationHints().Union(optimizationHints).ToList()
        };
    }

    private async Task<IEnumerable<OptimizationHintDto>> MaterializeTables(AppModel application, CancellationToken cancellationToken)
    {
        var tableGraph = application.TableGraph;

        // Tables without foreign keys are skipped. Each Originals list is sorted by Id, so the
        // same set of tables always gives the same list order.
        var allOptimizations = application.Tables.Values
            .Where(t => t.ForeignKeys.Count != 0)
            .Select(t => new OptimizationHintMaterializedJoinsDto
            {
                    Originals = tableGraph.GetAvailableTablesForSimpleJoin(t).Select(a => a.Id).OrderBy(a => a).ToList(),
                    Replacement = OptimizedTableNamePrefix + t.Id
            })
            .ToList();

        // This projection is lazy, so ToModel runs for each hint only as the loop below reaches
        // it.
        var optimizations = allOptimizations.Select(o => o.ToModel(application));

        foreach (OptimizationMaterializedJoin materializedJoin in optimizations)
        {
            var originals = materializedJoin.Originals.ToList();
            var replacement = materializedJoin.Replacement;
            
            var join = new ColumnFieldSourceSubQuery(originals, AllowedTables.OnlyGivenTable, tableGraph, Array.Empty<OptimizationMaterializedJoin>());
            // Only fields that exist are selected, each aliased by MaterializedFieldName. Distinct
            // drops repeated column expressions when two originals expose the same one.
            var columns = originals
                .SelectMany(table => table
                    .ColumnFields.Values
                    .Where(field => field.Exists)
                    .Select(field => new ColumnExpression(
                        join.MakeAvailable(field),
                        new ColumnAlias(MaterializedJoinTable.MaterializedFieldName(field)))))
                .Distinct()
                .ToList();

            var select = new SelectClause(null, columns, from: new From(join.Build()));
            // The table is replaced on every run and is created as transient with a column-store
            // index.
            var create = new CreateOrReplaceTableFromQuery(
                new TableName(replacement.Id),
                select,
                Replace: ReplaceMode.Replace, 
                Transient: TransientMode.Transient, 
                IndexMode: IndexMode.ColumnStore);

            _messages.Report(MessageReporting.UserInformation.CreatingJoinMaterialization, new Dictionary<string, string>
            {
                { "Originals", string.Join(" x ", originals.Select(t => t.Id)) },
                { "Name", materializedJoin.Replacement.Id }
            });
            // The table must exist before the row-count query below can read it.
            await _queryExecutor.ExecuteWarehouseAdminCommandAsync(create, cancellationToken);

            // COUNT(*) returns a single row, so First takes the row count that is reported with
            // the table Id.
            _telemetryService.TrackQmJoinOptimization(
                replacement.Id,
                (await _queryExecutor.QueryWarehouseAsync<long>(
                    new SelectClause(null, [new ColumnExpression(new CountStar(), new ColumnAlias("Count"))], new From(new TableName(replacement.Id))), 
                    cancellationToken)
                ).First()
            );
        }

        // The DTO hints are returned, not the models built from them.
        return allOptimizations;
    }

    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;
    private readonly MessageReporting.IMessageReportingService _messages;
    private readonly ITelemetryService _telemetryService;    
}
