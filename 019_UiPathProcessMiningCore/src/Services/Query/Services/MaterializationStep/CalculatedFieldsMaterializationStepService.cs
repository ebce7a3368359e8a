/*
 * Materializes calculated fields into one warehouse view per owning table and returns query-model
 * details that point later queries at those views. Execute first validates every calculated field
 * against the table graph, the case time fields and the application's combined rule filters, and
 * reports the problems per field. Reporting does not stop the work that follows. Each table's view
 * holds its existing columns plus one generated column per calculated field. The returned details
 * carry the new table names, the replacement hints and the added columns.
 */
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Repositories.SetOfRules;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.ApplicationMetadataContext;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class CalculatedFieldsMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IMessageReportingService messages,
    IApplicationMetadataContext applicationMetadataContext,
    ISetOfRulesRepository setOfRulesRepository
) : IMaterializationStepService
{
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new(context.QmDetailsDto));
        var tableFqns = context.QmDetailsDto.GetTableFqns();
        var optimizationHints = new List<OptimizationHintDto>();
        var extraFields = new List<ExtraFieldDto>();

        // Each group is one table with its calculated fields, and each group becomes one view.
        var tables = application.Fields
            .Values
            .OfType<CalculatedField>()
            .GroupBy(field => field.Table)
            .ToList();

        // These are the throughput, cycle and waiting time fields on the cases of each process;
        // OfType drops null entries, so a process without one of them adds nothing for it.
        var croppingFilterFields = application.Processes
            .SelectMany(p =>
                new IField[]
                {
                    p.Cases.ThroughputTime,
                    p.Cases.CycleTime,
                    p.Cases.WaitingTime
                })
            .OfType<IField>()
            .ToHashSet();

        // A second model is built from every stored rule set of the application, so that its
        // CombinedRuleFilters can be passed to validation; a missing application ID throws here.
        var appModel = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(new HashSet<FieldId>(),
            new CombinedSetOfRulesSpecDto(await setOfRulesRepository.GetAllRules(applicationMetadataContext.ApplicationId ?? throw new InvalidOperationException("Application ID is always set from Stage before any steps execute")).Select(x => x.Model).ToListAsync(cancellationToken)), context.QmDetailsDto));
        var rbacFilters = appModel.CombinedRuleFilters;

        // Only the second item of each validation message is kept, grouped by its field, so a
        // field with no messages forms no group.
        var allIncorrect = tables
            .SelectMany(table => table
                .SelectMany(field => field
                    .Validate(application.TableGraph, croppingFilterFields, rbacFilters)
                    .Select(message => (field, message.Item2))
                )
            )
            .GroupBy(pair => pair.Item1, pair => pair.Item2);
        
        foreach (var incorrectField in allIncorrect)
        {
            // A header naming the table and field is reported first, then that field's own
            // messages.
            messages.Report(ErrorMessageKeys.MessagesForCalculatedField, new()
            {
                ["table"] = incorrectField.Key.Table.Id,
                ["field"] = incorrectField.Key.Display
            });
            foreach(var message in incorrectField)
            {
                messages.Report(message);
            }
        }

        foreach (var table in tables)
        {
            var subquery = DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(application, DetailsDataRequest.FromDto(new DetailsDataRequestDto
            {
                Columns = [.. table.Select(field => field.Id)],
            }, application), isProcessGraph: false, isConformance: false);

            // Existing columns are deduplicated by column name, keeping the first, and aliased to
            // that name so the view keeps the table's original column names.
            var existingColumns = table.Key.ColumnFields.Values
                .Where(f => f.Exists)
                .DistinctBy(c => c.Column)
                .Select(cf => new ColumnExpression(subquery.MakeAvailable(cf), new ColumnAlias(cf.Column)))
                .ToList();

            foreach (var field in table)
            {
                // A fresh Guid goes into each name, so the generated column names can differ on
                // every run while staying within the length limit.
                var colName = Utils.LimitedLengthColumnName(
                    table.Key.Id,
                    QueryConstants.QmPrefixed($"Materialized_cf_{field.Id.Value}"),
                    Guid.NewGuid()
                );

                // The generated name serves as both column and field ID, which is how the hint
                // below and the details later refer to the new column.
                extraFields.Add(
                    new(table.Key.Id, new(new(colName), field.DataKind, new FieldId(colName), null, null))
                );

                existingColumns.Add(new ColumnExpression(subquery.MakeAvailable(field), new ColumnAlias(colName)));

                // The hint ties the field's settings hash to the generated column, so a later
                // query on an equal calculated field can read the precomputed value.
                optimizationHints.Add(new OptimizationReplacePrecomputedCalculatedFieldDto
                {
                    SettingsHash = field.SettingsHash,
                    ReplacementFieldId = new FieldId(colName)
                });
            }

            var materializedTableName = QueryConstants.QmPrefixed($"calcfields_{table.Key.Id}");
            var query = new CreateOrReplaceViewFromQuery(
                new TableName(materializedTableName),
                new SelectClause(
                    distinct: null,
                    columns: existingColumns,
                    from: new From(subquery.Build())
                ),
                ReplaceMode.Replace
            );

            // Parameters are inlined as constants before the view is created through the warehouse
            // admin command.
            var finalQuery = Utils.ReplaceParametersWithConstants(query);
            await queryExecutor.ExecuteWarehouseAdminCommandAsync(finalQuery, cancellationToken);

            // From here the table resolves to the materialized view.
            tableFqns[table.Key.Id] = materializedTableName;
        }

        // Existing hints and extra fields are kept and the new ones are appended after them;
        // existing fields gain the new columns' database IDs.
        var newDetailsDto = context.QmDetailsDto with
        {
            TableFqns = tableFqns,
            OptimizationHints = [..context.QmDetailsDto.GetOptimizationHints(), ..optimizationHints],
            ExtraFields = [..context.QmDetailsDto.GetExtraFields(), ..extraFields],
            ExistingFields = context.QmDetailsDto.GetExistingColumns(application)
                .Concat(extraFields.Select(f => f.DbId))
                .ToHashSet(),
            DatabaseColumns = context.QmDetailsDto.MergeDatabaseColumns(extraFields,
                x => x.Table,
                x => new(x.Field.Column, x.Field.Id, x.Field.DataKind.RepresentativeDatabaseType()))
        };

        return newDetailsDto;
    }
}
