/*
 * Models the addition operator in a query expression tree. The result kind follows the left
 * operand. Validate yields the base messages first and then checks the operand kinds.
 * ToAstExpression then turns the node into either a date addition or a plain addition, depending
 * on the operand kinds.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorAdd : Operator
{
    public OperatorAdd(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.Add, left, right)
    {
        // The result takes the left operand's kind, so Timestamp plus Duration yields Timestamp
        // and Currency plus Currency yields Currency.
        DataKind = Left.DataKind;
    }

    public override DataKind DataKind { get; }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        foreach (var message in base.Validate(context))
        {
            yield return message;
        }

        DataKind[] additionKinds = [DataKind.Numeric, DataKind.Duration, DataKind.Currency, DataKind.Percentage, DataKind.Timestamp];
        DataKind[] durationAdditionKinds = [DataKind.Duration];

        // A Timestamp left side accepts only a Duration right side; every other left kind requires
        // the right side to have that same kind, so Numeric plus Currency is reported.
        foreach (var message in this.CheckFunctionArguments([(Left, "left", additionKinds), (Right, "right", Left.DataKind == DataKind.Timestamp ? durationAdditionKinds : [Left.DataKind])]))
        {
            yield return message;
        }
    }

    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
    {
        // Durations are added to timestamps at millisecond granularity, with the duration passed
        // as the amount before the timestamp in both operand orders.
        return (Left.DataKind, Right.DataKind) switch
        {
            (Apps.DataKind.Timestamp, Apps.DataKind.Duration) => new DateAdd(DateTimePart.MILLISECOND, Right.ToAstExpression(resolver), Left.ToAstExpression(resolver)),
            (Apps.DataKind.Duration, Apps.DataKind.Timestamp) => new DateAdd(DateTimePart.MILLISECOND, Left.ToAstExpression(resolver), Right.ToAstExpression(resolver)),
            _ => new Addition(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver)),
        };
    }
}
