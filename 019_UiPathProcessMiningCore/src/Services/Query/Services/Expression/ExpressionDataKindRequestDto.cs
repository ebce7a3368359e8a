/*
 * Carries an expression to be typed, with an optional table name giving its table context.
 */
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Expression;

public record ExpressionDataKindRequestDto
{
    public string? Table { get; init; }

    public required ExpressionNodeDto Expression { get; init; }
}
