/*
 * Models a percentage operator whose result kind is always Percentage. Validation yields the base
 * operator's messages and then operand-kind checks, and AST translation builds the left operand's
 * expression SafeDivide'd by the right's.
 */
using System;
using System.Collections.Generic;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorPercentage : Operator, IEquatable<OperatorPercentage>
{
    public OperatorPercentage(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(
        id,
        OperatorType.Percentage,
        left,
        right
    ) { }

    public override DataKind DataKind { get; } = DataKind.Percentage;

    public override IEnumerable<(ExpressionNode, MessageDetails)>
        Validate(IValidationContext context)
    {
        // Base messages are yielded first, so callers see them ahead of the operand-kind messages.
        foreach (var message in base.Validate(context))
        {
            yield return message;
        }

        // Left may be numeric, duration or currency, and right is limited to left's own kind, so a
        // duration over a duration fits these lists but a duration over a numeric does not.
        foreach (var message in this.CheckFunctionArguments(
                     (Left, "left", new[] { DataKind.Numeric, DataKind.Duration, DataKind.Currency }),
                     (Right, "right", new[] { Left.DataKind })
                 ))
        {
            yield return message;
        }
    }

    /// <summary>
    /// The result is only the quotient; no scaling by 100 is applied here.
    /// </summary>
    public override IExpression ToAstExpression(IAstExpressionResolver resolver) =>
        Left.ToAstExpression(resolver).SafeDivide(Right.ToAstExpression(resolver));
}
