/*
 * Adds a per-case cycle time column named CalculatedCycleTime by summing the event log's cycle
 * time column per case id, using the shared CaseDurationColumn helpers.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

internal class CaseCycleTimeFieldSourceBuilder : ICalculatedFieldSourceBuilder
{
    /// <summary>
    /// Alias under which the computed column is added to the returned column list.
    /// </summary>
    public string ColumnAlias => "CalculatedCycleTime";

    /// <summary>
    /// The sum of the cycle times of the case's remaining events.
    /// </summary>
    public (ITableSource, ICollection<ColumnExpression>) Build(ITableSource input, IExpression caseIdExpression, ICollection<ColumnExpression> columns, FieldSourceContext context) =>
        CaseDurationColumn.Add(input, columns, ColumnAlias,
            CaseDurationColumn.PerCase(new Sum(CaseDurationColumn.Of(columns, context.ProcessCropping.Process.EventLog.CycleTime)), caseIdExpression));
}
