/*
 * Builds a warehouse view for each process that joins the mined transitions table to the mined
 * events table twice: once on the transition's source event and once on its target event. It then
 * records the nine added columns as fields in the materialization details. Execute turns the
 * context DTO into an app model and either handles only the first process with `ProcessTables`, or
 * walks every process with `MultiProcessTables`. In the multi-process case, each call's returned
 * details feed the next call, so fields accumulate. A missing transitions table is reported, and
 * the details pass through unchanged.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public partial class JoinTransitionsTableMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;
    /// <summary>
    /// Used both for the missing-table error and for the progress message that is sent before each
    /// view is created.
    /// </summary>
    private readonly IMessageReportingService _messages;

    public JoinTransitionsTableMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
        _messages = messages;
    }

    /// <summary>
    /// Returns the details produced by the last processed process. When no transitions table
    /// exists, they equal the input details.
    /// </summary>
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = _appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto));
        // Without multi-process support, only the first process is used; `First` throws if
        // `Processes` is empty.
        if (!application.SupportsMultiProcess)
            return await JoinTransitionsTable(application, context.QmDetailsDto, application.Processes.First(), new ProcessTables(), cancellationToken);
        var qmDetailsDto = context.QmDetailsDto;
        // Order matters: each iteration receives the details returned by the previous one, so
        // fields merged for earlier processes are kept.
        foreach (var process in application.Processes)
            qmDetailsDto = await JoinTransitionsTable(application, qmDetailsDto, process, new MultiProcessTables(process.Id), cancellationToken);
        return qmDetailsDto;
    }

    private async Task<MaterializationDetailsDto> JoinTransitionsTable(AppModel application, MaterializationDetailsDto qmDetailsDto, IProcessDefinition process, IProcessTables processTables, CancellationToken cancellationToken)
    {
        // Null either when the process has no transitions definition or when that definition has
        // no table.
        var table = process.Transitions?.TransitionsTable;
        if (table is null)
        {
            // Nothing is built or merged for this process; the loop in Execute continues with the
            // unchanged details.
            _messages.Report(SystemError.RequiredTableIsMissing, new Dictionary<string, string> { ["TableName"] = "MINED_TRANSITIONS" });
            return qmDetailsDto;
        }

        // Each name is used twice, as the alias of a column in the created view and as the
        // `ColumnId` of the matching extra field, so the two always agree.
        var fromStartTimeColumnName = QmInternalName("FromStartTime");
        var toEndTimeColumnName = QmInternalName("ToEndTime");
        var fromCaseSequenceIndexColumnName = QmInternalName("FromCaseSequenceIndex");
        var toCaseSequenceIndexColumnName = QmInternalName("ToCaseSequenceIndex");
        var fromLeftIndexColumnName = QmInternalName("FromLeftIndex");
        var toLeftIndexColumnName = QmInternalName("ToLeftIndex");
        var fromRightIndexColumnName = QmInternalName("FromRightIndex");
        var toRightIndexColumnName = QmInternalName("ToRightIndex");
        var nextTransitionStartTimeColumnName = QmInternalName("NextTransitionStartTime");

        var minedEvents = QueryConstants.QmPrefixed(processTables.MinedEvents);

        // Source-event CTE; the source event's `EVENT_END` is exposed as `FromStartTime`, so the
        // transition's start is the moment its source event ended.
        var fromMinedEventInfoAlias = new CteAlias("fromMinedEventInfo");
        var fromMinedEventInfo = new InlineCommonTableExpression(fromMinedEventInfoAlias,
            new SelectClause(null, new[]
            {
                new ColumnExpression(new ColumnReference($"{minedEvents}.MINED_EVENT_ID"), new ColumnAlias("MinedEventId")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.CASE_SEQUENCE_INDEX"), new ColumnAlias("FromCaseSequenceIndex")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.INDIRECTLY_FOLLOWS_LEFT_INDEX"), new ColumnAlias("FromLeftIndex")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.INDIRECTLY_FOLLOWS_RIGHT_INDEX"), new ColumnAlias("FromRightIndex")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.EVENT_END"), new ColumnAlias("FromStartTime"))
            }, new From(new TableName(minedEvents))));

        // A missing start field counts as absent, so only `EVENT_END` is used.
        var eventStartExists = process.EventLog.Start?.Exists ?? false;
        // With a start field, `ToEndTime` is the target event's start, falling back to its end
        // when the start is null. For example, start null and end 10:05 gives 10:05, while start
        // 10:01 gives 10:01.
        IExpression toEndTimeExpression = eventStartExists switch
        {
            false => new ColumnReference($"{minedEvents}.EVENT_END"),
            true => new Coalesce(new ColumnReference($"{minedEvents}.EVENT_START"), new ColumnReference($"{minedEvents}.EVENT_END"))
        };
        var toEndTimeColumnExpression = new ColumnExpression(toEndTimeExpression, new ColumnAlias("ToEndTime"));

        var toMinedEventInfoAlias = new CteAlias("toMinedEventInfo");
        // Target-event CTE; besides `ToEndTime` it also exposes the target event's `EVENT_END` as
        // `NextTransitionStartTime`.
        var toMinedEventInfo = new InlineCommonTableExpression(toMinedEventInfoAlias,
            new SelectClause(null, new[]
            {
                new ColumnExpression(new ColumnReference($"{minedEvents}.MINED_EVENT_ID"), new ColumnAlias("MinedEventId")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.CASE_SEQUENCE_INDEX"), new ColumnAlias("ToCaseSequenceIndex")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.INDIRECTLY_FOLLOWS_LEFT_INDEX"), new ColumnAlias("ToLeftIndex")),
                new ColumnExpression(new ColumnReference($"{minedEvents}.INDIRECTLY_FOLLOWS_RIGHT_INDEX"), new ColumnAlias("ToRightIndex")),
                toEndTimeColumnExpression,
                new ColumnExpression(new ColumnReference($"{minedEvents}.EVENT_END"), new ColumnAlias("NextTransitionStartTime"))
            }, new From(new TableName(minedEvents))));

        // The view name comes from the per-process table names, so each process in the
        // multi-process loop gets its own view.
        var viewName = QmInternalName(processTables.MinedTransitions);

        // Reported before the view is created, naming both the transitions table and the target
        // view.
        _messages.Report(UserInformation.AddingTransitionInformation, new Dictionary<string, string> { ["TransitionsTable"] = table.Id, ["View"] = viewName });

        // The view selects the transitions table's existing columns, de-duplicated, followed by
        // the nine CTE columns. Both joins are inner, so a transition row whose from or to event
        // id has no matching mined event is left out of the view.
        var createdView = new CreateOrReplaceViewFromQuery(
            new TableName(viewName),
            new SelectClause(null, table.ColumnFields.Values.Where(f => f.Exists)
                .Select(field => new ColumnExpression(field.ToColumnReference))
                .Distinct()
                .Concat([
                    new ColumnExpression(new CteColumnReference(fromMinedEventInfoAlias, "FromCaseSequenceIndex"), new ColumnAlias(fromCaseSequenceIndexColumnName)),
                    new ColumnExpression(new CteColumnReference(fromMinedEventInfoAlias, "FromLeftIndex"), new ColumnAlias(fromLeftIndexColumnName)),
                    new ColumnExpression(new CteColumnReference(fromMinedEventInfoAlias, "FromRightIndex"), new ColumnAlias(fromRightIndexColumnName)),
                    new ColumnExpression(new CteColumnReference(fromMinedEventInfoAlias, "FromStartTime"), new ColumnAlias(fromStartTimeColumnName)),
                    new ColumnExpression(new CteColumnReference(toMinedEventInfoAlias, "ToCaseSequenceIndex"), new ColumnAlias(toCaseSequenceIndexColumnName)),
                    new ColumnExpression(new CteColumnReference(toMinedEventInfoAlias, "ToLeftIndex"), new ColumnAlias(toLeftIndexColumnName)),
                    new ColumnExpression(new CteColumnReference(toMinedEventInfoAlias, "ToRightIndex"), new ColumnAlias(toRightIndexColumnName)),
                    new ColumnExpression(new CteColumnReference(toMinedEventInfoAlias, "ToEndTime"), new ColumnAlias(toEndTimeColumnName)),
                    new ColumnExpression(new CteColumnReference(toMinedEventInfoAlias, "NextTransitionStartTime"), new ColumnAlias(nextTransitionStartTimeColumnName))
                ]).ToList(),
                new From(
                    new TableSourceJoin(
                        new TableSourceJoin(
                            new TableName(table.Fqn),
                            toMinedEventInfo,
                            JoinType.Inner,
                            new BooleanOperatorEqual(process.Transitions.ToMinedEventId.ColumnReferenceOrConstantNull(), new CteColumnReference(toMinedEventInfoAlias, "MinedEventId"))),
                        fromMinedEventInfo,
                        JoinType.Inner,
                        new BooleanOperatorEqual(process.Transitions.FromMinedEventId.ColumnReferenceOrConstantNull(), new CteColumnReference(fromMinedEventInfoAlias, "MinedEventId"))))),
            ReplaceMode.Replace);
        // The view must exist in the warehouse before its columns are registered as fields below;
        // if the command throws, nothing is merged for this process.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(createdView, cancellationToken);

        // In multi-process apps, field ids are qualified with the table id, so identical column
        // names in different processes' transition views get distinct ids.
        FieldId FieldIdCi(string name) => application.SupportsMultiProcess ? QmInternalFieldId(table.Id, name) : QmInternalFieldId(name);

        // Nine fields, one per added view column. Each borrows its database type from the event
        // log field it derives from: timestamps take the End field's type, including `ToEndTime`
        // when it comes from the coalesced start, and the indexes take their matching index
        // fields' types.
        var fields = new ExtraFieldInfo[]
        {
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(fromStartTimeColumnName), DataKind.Timestamp, FieldIdCi(fromStartTimeColumnName))), process.EventLog.End.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(toEndTimeColumnName), DataKind.Timestamp, FieldIdCi(toEndTimeColumnName))), process.EventLog.End.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(fromCaseSequenceIndexColumnName), DataKind.Numeric, FieldIdCi(fromCaseSequenceIndexColumnName))), process.EventLog.CaseSequenceIndex.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(toCaseSequenceIndexColumnName), DataKind.Numeric, FieldIdCi(toCaseSequenceIndexColumnName))), process.EventLog.CaseSequenceIndex.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(fromLeftIndexColumnName), DataKind.Numeric, FieldIdCi(fromLeftIndexColumnName))), process.EventLog.LeftIndex.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(toLeftIndexColumnName), DataKind.Numeric, FieldIdCi(toLeftIndexColumnName))), process.EventLog.LeftIndex.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(fromRightIndexColumnName), DataKind.Numeric, FieldIdCi(fromRightIndexColumnName))), process.EventLog.RightIndex.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(toRightIndexColumnName), DataKind.Numeric, FieldIdCi(toRightIndexColumnName))), process.EventLog.RightIndex.DatabaseType),
            new(new ExtraFieldDto(table.Id, new ColumnFieldDto(new ColumnId(nextTransitionStartTimeColumnName), DataKind.Timestamp, FieldIdCi(nextTransitionStartTimeColumnName))), process.EventLog.End.DatabaseType)
        };

        // Maps the transitions table id to the new view name in the merged details.
        var tableFqns = new Dictionary<string, string> { [table.Id] = viewName };
        // Returns the merged details, which Execute either returns directly or passes to the next
        // process.
        return qmDetailsDto.MergeFields(fields, tableFqns);
    }
}
