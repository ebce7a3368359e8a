/*
 * Adds a per-case waiting time column named CalculatedWaitingTime: the case's throughput time
 * minus the per-case sum of the event log's processing time column. Both operands come from the
 * same event log and case id expression, so they line up case by case before the subtraction.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

internal class CaseWaitingTimeFieldSourceBuilder : ICalculatedFieldSourceBuilder
{
    public string ColumnAlias => "CalculatedWaitingTime";

    /// <summary>
    /// The case's throughput time less the processing times of its remaining events.
    /// </summary>
    public (ITableSource, ICollection<ColumnExpression>) Build(ITableSource input, IExpression caseIdExpression, ICollection<ColumnExpression> columns, FieldSourceContext context)
    {
        // Read once so that both operands use the same event log.
        var eventLog = context.ProcessCropping.Process.EventLog;
        // For example, a throughput time of 10 hours, with remaining events taking 2 and 3 hours
        // of processing, gives 10 − (2 + 3) = 5 hours.
        return CaseDurationColumn.Add(input, columns, ColumnAlias,
            new Subtraction(
                CaseDurationColumn.ThroughputTime(columns, caseIdExpression, eventLog),
                CaseDurationColumn.PerCase(new Sum(CaseDurationColumn.Of(columns, eventLog.ProcessingTime)), caseIdExpression)));
    }

    private static ColumnExpression GetColumnExpression(ColumnField field) =>
        new(NonNullFields.ColumnReferenceOrConstantNull(field), new ColumnAlias(field.Column));

    private static ColumnExpression GetColumnExpression(ColumnField field, ISubQuery subQuery) =>
        new(subQuery.MakeAvailable(field), new ColumnAlias(field.Column));

    private static ColumnReference GetColumnReference(
        InlineCommonTableExpression query,
        ColumnField field) =>
        GetColumnReference(query, field.Column.Value);

    private static ColumnReference GetColumnReference(
        InlineCommonTableExpression query,
        string columnName) =>
        new($"{query.Alias.Value}.{columnName}");
}
