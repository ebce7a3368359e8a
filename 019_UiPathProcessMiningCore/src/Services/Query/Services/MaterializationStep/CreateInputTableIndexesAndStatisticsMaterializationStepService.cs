/*
 * Creates indexes and statistics on the warehouse tables behind the application model. The model's
 * table names are prefixed and described in the warehouse, and only base tables are handled. For
 * each one, a clustered columnstore index is dropped and recreated when the shared utility asks
 * for it, and then statistics are created. A ColumnWithNoIndex error is logged at debug level and
 * skipped. An InsufficientResources error during statistics stops the whole loop. The context's
 * details are returned as received.
 */
#nullable enable
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static UiPath.ProcessMining.Core.Services.Query.Ast.DescribeTables;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using Microsoft.Data.SqlClient;
using UiPath.ProcessMining.Core.Services.MessageReporting;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class CreateInputTableIndexesAndStatisticsMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IMessageReportingService messages)
    : IMaterializationStepService
{
    public async Task<MaterializationDetailsDto> Execute(
        IMaterializationContext context,
        CancellationToken cancellationToken)
    {
        // SQL error numbers, compared against caught SqlException errors through IsSqlError.
        var ColumnWithNoIndex = 1173;
        var InsufficientResources = 1105;
        var applicationModel = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, null), true);
        // Despite its name, this holds the prefixed names of the tables not deleted from the data
        // model. It holds no indexes.
        var existingIndexes = applicationModel.Tables
            .Where(t => !t.Value.IsDeletedFromDataModel)
            .Select(table => table.Value.Fqn)
            .Select(QueryConstants.PmtPrefixed)
            .Select(t => new TableName(t))
            .ToList();

        var describeTableResult =
            await queryExecutor.QueryWarehouseAsync(new DescribeTables(existingIndexes), cancellationToken);
        var allTables = describeTableResult.Where(i => i.Type.Value == TableType.BaseTable)
            .Select(info => info.Name);

        foreach (var table in allTables)
        {
            if (JoinProcessMinerUtils.ShouldUseColumnStore(appModelProviderService, table))
            {
                // For a table named a.b, the index name is the prefixed IDX_ColumnStore_ followed
                // by a_b.
                var columnStoreIndexName = new IndexName(
                    QueryConstants.PmtPrefixed("IDX_ColumnStore_") + table!.Replace('.', '_'));

                var columnStoreIndexQuery = new AddClusteredColumnStoreIndex(new TableName(table), null, columnStoreIndexName);

                // The index is dropped first so that the create below does not meet an index of
                // the same name.
                var drop = new DropIndexIfExists(columnStoreIndexName);
                try
                {
                    await queryExecutor.ExecuteWarehouseAdminCommandAsync(drop, cancellationToken);
                }
                catch (SqlException e)
                {
                    // if it was because the column store did not exist
                    if (e.IsSqlError(ColumnWithNoIndex))
                        messages.ReportDebug("Ignoring ColumnWithNoIndex exception in CreateInputTableIndexesAndStatisticsMaterializationStepService");
                    else
                        throw;
                }

                await queryExecutor.ExecuteWarehouseAdminCommandAsync(columnStoreIndexQuery, cancellationToken);
            }

            var auto = false;
            try
            {
                // Statistics are requested with the single column name *, not with a list of
                // columns, and with the auto flag set to false.
                var sql = new CreateStatistics(
                    new TableName(table),
                    [new ColumnName("*")],
                    null,
                    auto);
                await queryExecutor.ExecuteWarehouseAdminCommandAsync(sql, cancellationToken);
            }
            catch (SqlException e)
            {
                if (e.IsSqlError(ColumnWithNoIndex))
                    messages.ReportDebug("Ignoring ColumnWithNoIndex exception in CreateInputTableIndexesAndStatisticsMaterializationStepService");
                else if (e.IsSqlError(InsufficientResources))
                {
                    messages.ReportInfo("CreateInputTableIndexesAndStatisticsMaterializationStepService omitted some statistics on columns to save CPU on a weak warehouse configuration.");
                    // Leaving the foreach skips index and statistics work for every remaining
                    // table, yet the step still returns normally.
                    break;
                }
                else
                    throw;
            }
        }

        // This step only changes the warehouse, so the details pass through unchanged.
        return context.QmDetailsDto;
    }
}
