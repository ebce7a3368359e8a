/*
 * For each table in the app model that is not the events input table, copies its rows into a
 * transient column-store table, reports progress and sends the copy's row count to telemetry. It
 * then points that table's FQN entry at the copy. Tables deleted from the data model are skipped
 * and keep their existing FQN entry. The result is the context's query-manager details with only
 * the FQN map replaced.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Telemetry;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
///     A service to instantiate views for the query manager in the materialization pipeline.
/// </summary>
/// <param name="queryExecutor"> A service to execute queries. </param>
/// <param name="appModelProviderService"> A service to provide the app model. </param>
/// <param name="messages"> The service used to send messages to the pipeline events. </param>
/// <param name="telemetryService"> A service to send telemetry data. </param>
public class InstantiateViewsMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IMessageReportingService messages,
    ITelemetryService telemetryService)
    : IMaterializationStepService
{
    /// <inheritdoc />
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context,
        CancellationToken cancellationToken)
    {
        // Builds a plain select of all columns from the named table, used as the definition of
        // each copy.
        Func<string, SelectClause> makeSelect = input => new SelectClause(
            from: new From(new TableName(input)),
            columns: [new ColumnStar()]
        );

        var application = appModelProviderService.FromDto(context.AppModelDto,
            new AppModelDetails(context.QmDetailsDto, null), false);
        // Entries not overwritten in the loop keep whatever name the current details already hold.
        var tableFqns = context.QmDetailsDto.GetTableFqns();

        foreach (var table in application.Tables.Values.Where(t => !t.IsEventsInputTable))
        {
            // For example, a table with id Cases gets the view name produced by
            // QmPrefixed("instantiate_Cases").
            var instantiateName = QueryConstants.QmPrefixed("instantiate_" + table.Id);
            if (!table.IsDeletedFromDataModel)
            {
                messages.Report(
                    UserInformation.InstantiatingView,
                    new Dictionary<string, string> { ["Table"] = table.Id, ["View"] = instantiateName }
                );

                // Replace mode lets a rerun overwrite an earlier copy with the same name.
                var createTable = new CreateOrReplaceTableFromQuery(
                    TableName: new TableName(instantiateName), Definition: makeSelect.Invoke(table.Fqn),
                    ReplaceMode.Replace, TransientMode.Transient, IndexMode.ColumnStore);

                await queryExecutor.ExecuteWarehouseAdminCommandAsync(createTable, cancellationToken);

                // The count is read from the copy, not the source, and First() expects the count
                // query to return one row.
                var size = await queryExecutor.QueryWarehouseAsync<long>(
                    new SelectClause(
                        from: new From(new TableName(instantiateName)),
                        columns: [new ColumnExpression(new CountStar(), new ColumnAlias("Count"))]
                    ),
                    cancellationToken);

                telemetryService.TrackQmViewInstantiation(instantiateName, table.Id, size.First());

                // This is set only after the copy exists, so later steps that use this map read
                // the copy instead of the source table.
                tableFqns[table.Id] = instantiateName;
            }
        }

        return context.QmDetailsDto with { TableFqns = tableFqns };
    }
}
