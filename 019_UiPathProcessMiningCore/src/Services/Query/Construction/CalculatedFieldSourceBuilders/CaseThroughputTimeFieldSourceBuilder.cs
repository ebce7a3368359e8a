/*
 * Adds a per-case throughput time column named CalculatedThroughputTime by delegating the
 * calculation to CaseDurationColumn.ThroughputTime over the cropped process's event log.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

internal class CaseThroughputTimeFieldSourceBuilder : ICalculatedFieldSourceBuilder
{
    public string ColumnAlias => "CalculatedThroughputTime";

    /// <summary>
    /// Passes the input, the current columns and the alias straight to CaseDurationColumn.Add, with
    /// no further arithmetic.
    /// </summary>
    public (ITableSource, ICollection<ColumnExpression>) Build(ITableSource input, IExpression caseIdExpression, ICollection<ColumnExpression> columns, FieldSourceContext context) =>
        CaseDurationColumn.Add(input, columns, ColumnAlias,
            CaseDurationColumn.ThroughputTime(columns, caseIdExpression, context.ProcessCropping.Process.EventLog));
}
