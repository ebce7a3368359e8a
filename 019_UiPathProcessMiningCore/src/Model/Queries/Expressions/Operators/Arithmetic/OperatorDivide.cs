/*
 * Models division in a query expression tree. The constructor derives the result kind from both
 * operands. Validate yields the base messages, then checks the left kind and a right-kind set
 * chosen from the left kind. ToAstExpression delegates to DataQueryBuilderUtils.SafeDivide.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

public sealed record OperatorDivide : Operator
{
    public OperatorDivide(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.Divide, left, right)
    {
        // Equal kinds cancel to Numeric, so Currency / Currency is a plain ratio. Dividing by
        // Numeric keeps the left kind, so Duration / Numeric stays Duration. Any other pairing,
        // such as Currency / Duration, is Numeric.
        DataKind = (Left.DataKind, Right.DataKind) switch
        {
            (var same, var sameOther) when same == sameOther => DataKind.Numeric,
            (var same, Apps.DataKind.Numeric) => same,
            _ => DataKind.Numeric,
        };
    }

    public override DataKind DataKind { get; }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        foreach (var message in base.Validate(context))
        {
            yield return message;
        }

        // Each left kind may be divided by Numeric or by itself, except Percentage, which takes
        // only Numeric; so Duration / Duration passes but Percentage / Percentage is reported.
        var dataKinds = Left.DataKind switch
        {
            Apps.DataKind.Numeric => new[] { DataKind.Numeric },
            Apps.DataKind.Duration => new[] { DataKind.Numeric, DataKind.Duration },
            Apps.DataKind.Currency => new[] { DataKind.Numeric, DataKind.Currency },
            Apps.DataKind.Percentage => new[] { DataKind.Numeric },
            _ => new[] { DataKind.Numeric, DataKind.Duration, DataKind.Currency },
        };

        foreach (var message in this.CheckFunctionArguments([(Left, "left", [Apps.DataKind.Numeric, Apps.DataKind.Duration, Apps.DataKind.Currency, Apps.DataKind.Percentage]), (Right, "right", dataKinds)]))
        {
            yield return message;
        }
    }

    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => DataQueryBuilderUtils.SafeDivide(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
