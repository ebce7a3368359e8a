/*
 * Counts the case rows and event rows of every process in an app model in one warehouse query and
 * returns each count as a KPI record. GetKpisAsync collects two selects per process from
 * GetProcessKpiQueries, runs them as one union and maps the rows to KpiDto values. Each row
 * carries constant columns for the case table id, display label, process id and KPI key, so rows
 * from different processes stay apart.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution.PrecomputedValues;

using Ast;
using Query.Services.MaterializationStep;
using Apps;

using FieldValueRow = (
    string ObjectName,
    string DisplayName,
    string ProcessId,
    string Key,
    int Value
    );

public static class KpiKeys
{
    public const string EventsKeyValue = "EventsCount";
    public const string ObjectsKeyValue = "ObjectsCount";

    /// <summary>
    /// Ranks objects before events; any other key gets int.MaxValue and sorts after both.
    /// </summary>
    public static int GetKpiOrderNumber(string key)
    {
        return key switch
        {
            ObjectsKeyValue => 0,
            EventsKeyValue => 1,
            _ => int.MaxValue,
        };
    }
}

public class KpisQueryExecutor(IQueryExecutor queryExecutor) : IKpisQueryExecutor
{
    private readonly IQueryExecutor _queryExecutor = queryExecutor;

    private const string KeyColumnAlias = "Key";
    private const string ValueColumnAlias = "Value";
    private const string DisplayNameColumnAlias = "DisplayName";
    private const string ObjectNameColumnAlias = "ObjectName";
    private const string ProcessIdColumnAlias = "ProcessId";
    private const string EventsDisplayName = "Events";

    public async Task<IReadOnlyCollection<KpiDto>> GetKpisAsync(AppModel appModel, CancellationToken cancellationToken)
    {
        // A model with three processes yields a six-branch union, run in a single warehouse call.
        var union = new UnionList(
            appModel.Processes.Select(p => GetProcessKpiQueries(p, appModel))
                .SelectMany(q => q)
                .ToArray());

        var queryResult = await _queryExecutor.QueryWarehouseAsync<FieldValueRow>(union, cancellationToken);

        // KpiDto takes key and value first, so the tuple fields are passed in a different order
        // than they are selected.
        return queryResult.Select(i => new KpiDto(i.Key, i.Value, i.ObjectName, i.DisplayName, i.ProcessId)).ToArray();
    }

    private static IEnumerable<ISelect> GetProcessKpiQueries(IProcessDefinition process, AppModel appModel)
    {
        var caseTableId = process.Cases.CaseTable.Id;

        // The lookup result is ignored; if caseTable is left null, the display name falls back to
        // the raw case table id.
        appModel.TryGetTable(caseTableId, out var caseTable);
        var displayName = caseTable?.Display ?? caseTableId;

        var eventsDisplayName = new ColumnExpression(new ConstantText(EventsDisplayName), new ColumnAlias(DisplayNameColumnAlias));
        var casesDisplayName = new ColumnExpression(new ConstantText(displayName), new ColumnAlias(DisplayNameColumnAlias));
        var objectName = new ColumnExpression(new ConstantText(caseTableId), new ColumnAlias(ObjectNameColumnAlias));
        var processId = new ColumnExpression(new ConstantText(process.Id.Value), new ColumnAlias(ProcessIdColumnAlias));

        // Events count only where the optional node type and model-only columns equal 0. A column
        // the event log lacks contributes constant true, so with neither column every row counts.
        var eventCountCondition = new AndNode([
            process.EventLog.NodeType?.Exists == true
                ? new BooleanOperatorEqual(process.EventLog.NodeType.ToColumnReference, new ConstantInteger(0))
                : new ConstantTrue(),
            process.EventLog.ModelOnly?.Exists == true
                ? new BooleanOperatorEqual(process.EventLog.ModelOnly.ToColumnReference, new ConstantInteger(0))
                : new ConstantTrue()
        ]);

        // Both rows use the case table id as object name, even the events count; they differ only
        // in display name and key.
        return
        [
            GetProcessKpiQuery(objectName, casesDisplayName, processId, KpiKeys.ObjectsKeyValue, process.Cases.CaseId, process.Cases.CaseTable),
            GetProcessKpiQuery(objectName, eventsDisplayName, processId, KpiKeys.EventsKeyValue, process.EventLog.EventId, process.EventLog.EventLogTable, eventCountCondition),
        ];

    }

    /// <summary>
    /// Builds a SELECT of the three given columns, the key as constant text and a COUNT of the
    /// field as Value, from the given table, filtered by the condition or by constant true.
    /// </summary>
    private static ISelect GetProcessKpiQuery(IColumn objectNameColumn, IColumn displayNameColumn, IColumn processIdColumn, string key, ColumnField columnField, Table table, IBooleanExpression? condition = null )
    {
        return new SelectClause(
            null,
            [
                objectNameColumn,
                displayNameColumn,
                processIdColumn,
                new ColumnExpression(new ConstantText(key), new ColumnAlias(KeyColumnAlias)),
                new ColumnExpression(
                    new Count(columnField.ColumnReferenceOrConstantNull())
                    , new ColumnAlias(ValueColumnAlias)),
            ],
            new From(new TableName(table.Fqn)),
            new Where(condition ?? new ConstantTrue()),
            null,
            null,
            null,
            null);
    }
}
