/*
 * Infers an expression's data kind within an app and scope. It returns the kind, which may be
 * null, together with the nodes that failed, each with an optional error message. One overload
 * also takes validation options.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Expression;

public interface IExpressionService
{
    (DataKind? dataKind, IEnumerable<(ExpressionNode node, MessageDetails? error)> errorousNodes)
        ExpressionDataKind(
            AppModel app,
            ExpressionDataKindRequestDto request,
            ExpressionScope expressionScope);

    (DataKind? dataKind, IEnumerable<(ExpressionNode node, MessageDetails? error)> errorousNodes) ExpressionDataKind(
        AppModel app,
        ExpressionDataKindRequestDto request,
        ExpressionScope expressionScope,
        ExpressionValidationOptions validationOptions);
}
