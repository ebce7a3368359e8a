/*
 * Registers the anomaly detection tables as extra fields when the warehouse holds them. A column
 * description of the two prefixed tables checks that both exist. A row count checks that
 * HIGH_LEVEL_EVENTS is not empty. If either check fails, the materialization details are returned
 * unchanged. Otherwise the application must have exactly one process, or an
 * InvalidOperationException is thrown, and a fixed set of id, nominal, timestamp, numeric and
 * reference fields is built and merged into the details.
 */
using System.Text.Json;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static UiPath.ProcessMining.Core.Services.Query.Ast.DescribeColumns;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class DetermineAnomalyDetectionMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService)
    : IMaterializationStepService
{
    /// <summary>
    /// Both tables must be present before any field is registered. Their count is compared with the
    /// distinct table names found.
    /// </summary>
    private static readonly List<string> ExpectedAnomalyDetectionTables = ["HIGH_LEVEL_EVENTS", "HIGH_LEVEL_EVENT_CASES"];
    
    public async Task<MaterializationDetails.MaterializationDetailsDto> Execute(
        IMaterializationContext context,
        CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, null), true);
        
        // DescribeColumns gives one entry per column, so putting the table names into a set leaves
        // one entry per table found. A missing table adds nothing.
        var anomalyDetectionTables = (
                await queryExecutor.QueryWarehouseAsync(
                new DescribeColumns(ExpectedAnomalyDetectionTables.Select(t => new TableName(QueryConstants.PmtPrefixed(t))).ToList()),
                cancellationToken))
            .Select(f => f.TableName)
            .ToHashSet();

        // With only one of the two tables present, for example one name in the set against two
        // expected, the details are returned unchanged.
        if (anomalyDetectionTables.Count != ExpectedAnomalyDetectionTables.Count)
            return context.QmDetailsDto;
        
        // Runs COUNT(*) over HIGH_LEVEL_EVENTS and reads the result back as an int.
        var adTableHasData = await queryExecutor.QueryWarehouseAsync<int>(
            new SelectClause(
                null,
                [new ColumnExpression(new CountStar(), new ColumnAlias("RowCount"))],
                new From(new TableName(QueryConstants.PmtPrefixed("HIGH_LEVEL_EVENTS")))),
            cancellationToken);

        // FirstOrDefault also yields 0 when no row comes back, so an empty result is treated like
        // an empty table.
        if (adTableHasData.FirstOrDefault() == 0)
            return context.QmDetailsDto;
        
        // This check runs only after both tables exist and hold rows, so apps without anomaly data
        // never reach the exception. The single process supplies the case id that the CASE_ID
        // reference below points at.
        if (application.Processes.Count != 1)
        {
            throw new InvalidOperationException("Anomaly detection not supported for mult-process apps.");
        }
        
        // The prefixed names place the fields on their warehouse tables. The field ids below are
        // derived from the unprefixed names.
        var highLevelEventsTable = QueryConstants.PmtPrefixed("HIGH_LEVEL_EVENTS");
        var highLevelEventCasesTable = QueryConstants.PmtPrefixed("HIGH_LEVEL_EVENT_CASES");
        // There are ten fields: eight on HIGH_LEVEL_EVENTS and two on HIGH_LEVEL_EVENT_CASES. Each
        // pairs a data kind with a column data type. The CASE_ID reference points at the case id
        // of the only process. The HIGH_LEVEL_EVENT_ID reference uses the same
        // GetInternalPmtFieldId call as the id field of HIGH_LEVEL_EVENTS, so the two ids match
        // and link the tables.
        ExtraFieldInfo[] fields =
        [
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Id,
                        new ColumnId("HIGH_LEVEL_EVENT_ID"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("HIGH_LEVEL_EVENT_ID"))
                    )
                ),
                ColumnDataType.Number
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Nominal,
                        new ColumnId("TYPE"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("TYPE"))
                    )
                ),
                ColumnDataType.Text
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Timestamp,
                        new ColumnId("TIME_START"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("TIME_START"))
                    )
                ),
                ColumnDataType.Date
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Timestamp,
                        new ColumnId("TIME_END"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("TIME_END"))
                    )
                ),
                ColumnDataType.Date
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Numeric,
                        new ColumnId("AVERAGE_ANOMALY_RATE"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("AVERAGE_ANOMALY_RATE"))
                    )
                ),
                ColumnDataType.Number
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Numeric,
                        new ColumnId("NUMBER_OF_ANOMALIES"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("NUMBER_OF_ANOMALIES"))
                    )
                ),
                ColumnDataType.Number
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Numeric,
                        new ColumnId("NUMBER_OF_CASES"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("NUMBER_OF_CASES"))
                    )
                ),
                ColumnDataType.Number
            ),
            new(new ExtraFieldDto(
                    highLevelEventsTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Nominal,
                        new ColumnId("HIGH_LEVEL_EVENT"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("HIGH_LEVEL_EVENT"))
                    )
                ),
                ColumnDataType.Text
            ),
            new(new ExtraFieldDto(
                    highLevelEventCasesTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Reference,
                        new ColumnId("CASE_ID"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENT_CASES", new ColumnId("CASE_ID")),
                        referenceId: application.Processes.First().Cases.CaseId.Id
                    )
                ),
                ColumnDataType.Number
            ),
            new(new ExtraFieldDto(
                    highLevelEventCasesTable,
                    ColumnFieldDto.FromFieldKind(
                        DataKind.Reference,
                        new ColumnId("HIGH_LEVEL_EVENT_ID"),
                        JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENT_CASES", new ColumnId("HIGH_LEVEL_EVENT_ID")),
                        referenceId: JoinProcessMinerUtils.GetInternalPmtFieldId("HIGH_LEVEL_EVENTS", new ColumnId("HIGH_LEVEL_EVENT_ID"))
                    )
                ),
                ColumnDataType.Number
            ),
        ];
        // The result of MergeFields is returned in place of the incoming details.
        return context.QmDetailsDto.MergeFields(fields);
    }
}
