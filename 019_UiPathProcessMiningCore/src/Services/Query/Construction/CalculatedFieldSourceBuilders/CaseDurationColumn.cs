using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

/// <summary>
/// What the case duration builders share: a case's duration is computed over the rows left after
/// process cropping, as a window over the rows of the same case, and added as one more column of
/// the source.
/// </summary>
internal static class CaseDurationColumn
{
    /// <summary>The source's expression of the field, or NULL when the source does not select it.</summary>
    public static IExpression Of(ICollection<ColumnExpression> columns, IField? field) =>
        columns.FirstOrDefault(c => field is not null && c.Alias?.Value == field.Id.Value)?.Expression ?? new ConstantNull();

    public static IExpression PerCase(IExpression aggregate, IExpression caseIdExpression) =>
        new Over(aggregate, new OverPartitionBy([caseIdExpression]));

    /// <summary>Milliseconds from the case's first event start (its end when it has none) to its last event end.</summary>
    public static IExpression ThroughputTime(ICollection<ColumnExpression> columns, IExpression caseIdExpression, ProcessEventLogDefinition eventLog) =>
        new DateDiff(DateTimePart.MILLISECOND,
            PerCase(new Min(new Coalesce(Of(columns, eventLog.Start), Of(columns, eventLog.End))), caseIdExpression),
            PerCase(new Max(Of(columns, eventLog.End)), caseIdExpression));

    public static (ITableSource, ICollection<ColumnExpression>) Add(ITableSource input, ICollection<ColumnExpression> columns, string alias, IExpression value) =>
        (input, [.. columns, new ColumnExpression(value, new ColumnAlias(alias))]);
}
