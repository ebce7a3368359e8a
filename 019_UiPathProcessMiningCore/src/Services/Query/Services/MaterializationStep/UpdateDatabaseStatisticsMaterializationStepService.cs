/*
 * Creates warehouse statistics on the key columns of each materialized table and of each
 * materialized-join replacement table. Execute rebuilds the app model from the context DTOs. For
 * each table that is neither deleted from the data model nor an events input table, it picks the
 * fields that need statistics and sends one batch of CREATE STATISTICS statements through the
 * admin command path. Materialized joins are handled afterwards in the same way, against their
 * replacement table. The materialization details are returned unchanged, so the step's only
 * effects are in the warehouse and in progress messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class UpdateDatabaseStatisticsMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor queryExecutor;
    private readonly IAppModelProviderService appModelProviderService;
    private readonly IMessageReportingService messages;

    public UpdateDatabaseStatisticsMaterializationStepService(
        IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService,
        IMessageReportingService messages)
    {
        this.queryExecutor = queryExecutor;
        this.appModelProviderService = appModelProviderService;
        this.messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        // No data model DTO is passed, so the app model is built only from the app model DTO and
        // the QM details.
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, (Apps.DataModel.DataModelDto?)null), false);

        foreach (var table in application.Tables.Values)
        {
            if (table.IsDeletedFromDataModel || table.IsEventsInputTable)
            {
                /*
                    We avoid taking statistics for input tables, and deleted tables that do not exist in the
                    qm_details.
                */
                continue;
            }

            messages.Report(UserInformation.UpdatingStatistics, new Dictionary<string, string>() { { "Table", table.Id } });

            var createStatistics = CreateStatisticsQueryForTable(application, table);

            // A table with no qualifying fields yields an empty statement list, and skipping it
            // avoids sending an empty admin command.
            if (createStatistics.Statements.Count != 0)
            {
                await queryExecutor.ExecuteWarehouseAdminCommandAsync(createStatistics, cancellationToken);
            }
        }

        foreach (var joinMaterialization in application.Optimizations.OfType<OptimizationMaterializedJoin>())
        {
            // Progress is reported under the replacement table's id, not under the ids of the
            // original tables it joins.
            messages.Report(UserInformation.UpdatingStatistics, new Dictionary<string, string>() { { "Table", joinMaterialization.Replacement.Id } });

            var createStatistics = CreateStatisticsQueryForJoinMaterialization(application, joinMaterialization);

            if (createStatistics.Statements.Count != 0)
            {
                await queryExecutor.ExecuteWarehouseAdminCommandAsync(createStatistics, cancellationToken);
            }
        }

        return context.QmDetailsDto;
    }

    /// <summary>
    /// Keeps the columns that are references or ids, plus the variation id and transition node and
    /// mined-event fields of every process, and then drops fields that do not exist. Processes
    /// without cases or transitions add null entries to extraFields, and these match no column
    /// field.
    /// </summary>
    private static IEnumerable<ColumnField> FieldsNeedingStatisticsForTable(AppModel application, Table table)
    {
        var extraFields = application.Processes.SelectMany(process => new List<IField?>()
        {
            process.Cases?.VariationId,
            process.Transitions?.FromNodeId,
            process.Transitions?.ToNodeId,
            process.Transitions?.FromMinedEventId,
            process.Transitions?.ToMinedEventId
        }).ToList();

        return table
            .ColumnFields.Values
            .Where(f => f.DataKind is DataKind.Reference or DataKind.Id || extraFields.Contains(f))
            .Where(f => f.Exists)
            .ToList();
    }

    /// <summary>
    /// Each statistic's name comes from the field id through GenerateIdentifier, and it targets the
    /// field's physical column on the table's fully qualified name.
    /// </summary>
    private static StatementList CreateStatisticsQueryForTable(AppModel application, Table table)
    {
        var fieldsNeedingStatistics = FieldsNeedingStatisticsForTable(application, table);

        return new StatementList(
            fieldsNeedingStatistics
                .Select(
                    f =>
                        new CreateStatistics(
                            new IndexName(Utils.GenerateIdentifier(f.Id.Value)),
                            new TableName(table.Fqn),
                            new ColumnName(f.Column.Value)))
                .Cast<IStatement>()
                .ToList());
    }

    private static StatementList CreateStatisticsQueryForJoinMaterialization(AppModel application, OptimizationMaterializedJoin joinMaterialziation)
    {
        // The fields of all original tables are gathered into a set, so a field that turns up more
        // than once gets only one statistic.
        var allFields = joinMaterialziation
            .Originals
            .SelectMany(t => FieldsNeedingStatisticsForTable(application, t))
            .ToHashSet();
        // A reference field is dropped when the field it references is also in the set, so only
        // the referenced side gets a statistic on the joined table.
        var fieldsNeedingStatistics = allFields
            .Where(f => f is not ReferenceField reference || !allFields.Contains(reference.Reference))
            .ToList();

        // On the replacement table, both the statistic name and the column come from
        // MaterializedFieldName of the original field, because that is the name the joined table
        // stores the field under.
        return new StatementList(
            fieldsNeedingStatistics
                .Select(
                    f =>
                        new CreateStatistics(
                            new IndexName(Utils.GenerateIdentifier(MaterializedJoinTable.MaterializedFieldName(f))),
                            new TableName(joinMaterialziation.Replacement.Fqn),
                            new ColumnName(MaterializedJoinTable.MaterializedFieldName(f))))
                .Cast<IStatement>()
                .ToList());
    }
}
