using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

internal class CaseWaitingTimeFieldSourceBuilder : ICalculatedFieldSourceBuilder
{
    public string ColumnAlias => "CalculatedWaitingTime";

    /// <summary>
    /// Selects the column, or a constant NULL when it is not backed, under the column's own name.
    /// </summary>
    private static ColumnExpression GetColumnExpression(ColumnField field) =>
        new(NonNullFields.ColumnReferenceOrConstantNull(field), new ColumnAlias(field.Column));

    /// <summary>
    /// Pulls the field through the subquery so the subquery exposes it before it is referenced.
    /// </summary>
    private static ColumnExpression GetColumnExpression(ColumnField field, ISubQuery subQuery) =>
        new(subQuery.MakeAvailable(field), new ColumnAlias(field.Column));

    private static ColumnReference GetColumnReference(
        InlineCommonTableExpression query,
        ColumnField field) =>
        GetColumnReference(query, field.Column.Value);

    /// <summary>
    /// Builds a reference qualified with the CTE alias.
    /// </summary>
    private static ColumnReference GetColumnReference(
        InlineCommonTableExpression query,
        string columnName) =>
        new($"{query.Alias.Value}.{columnName}");
}
