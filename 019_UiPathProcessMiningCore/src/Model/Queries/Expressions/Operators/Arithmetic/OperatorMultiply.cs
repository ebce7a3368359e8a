/*
 * Models multiplication in a query expression tree, checking operand kinds in Validate after the
 * base messages and emitting a plain Multiplication AST node.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorMultiply : Operator
{
    public OperatorMultiply(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.Multiply, left, right)
    {
        // The result keeps the left kind, so Currency * Percentage yields Currency; the scaling
        // factor therefore belongs on the right.
        DataKind = Left.DataKind;
    }

    public override DataKind DataKind { get; }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        foreach (var message in base.Validate(context))
        {
            yield return message;
        }

        // The right side is restricted to Numeric or Percentage, so two Durations or two
        // Currencies cannot be multiplied.
        foreach (var message in this.CheckFunctionArguments([(Left, "left", [Apps.DataKind.Numeric, Apps.DataKind.Duration, Apps.DataKind.Currency, Apps.DataKind.Percentage]), (Right, "right", [Apps.DataKind.Numeric, Apps.DataKind.Percentage])]))
        {
            yield return message;
        }
    }

    public override IExpression ToAstExpression(IAstExpressionResolver resolver) => new Multiplication(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
