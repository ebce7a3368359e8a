/*
 * Models subtraction between two expressions. The kinds of its two operands decide both the result
 * kind and how the operation is written as an AST expression. The constructor fixes DataKind once
 * from Left and Right. Validate adds operand-kind checks after the base checks. ToAstExpression
 * maps the timestamp cases onto date functions and every other pair onto plain Subtraction.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;

// - number - number -> number
// - date - duration -> date
// - date - date -> duration: milliseconds
public sealed record OperatorSubtract : Operator
{
    public OperatorSubtract(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.Subtract, left, right)
    {
        // Left and Right are already set by the base constructor at this point. For example,
        // Timestamp minus Duration gives Timestamp, Timestamp minus Timestamp gives Duration,
        // Currency minus Currency stays Currency, and Numeric minus Percentage falls through to
        // Numeric.
        dataKind = (Left.DataKind, Right.DataKind) switch
        {
            (DataKind.Timestamp, DataKind.Duration) => DataKind.Timestamp,
            (DataKind.Timestamp, DataKind.Timestamp) => DataKind.Duration,
            (DataKind k1, DataKind k2) when k1 == k2 => k1,
            _ => DataKind.Numeric
        };
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DataKind dataKind;
    public override DataKind DataKind => dataKind;

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        foreach (var message in base.Validate(context))
        {
            yield return message;
        }
        // Left must be one of the five listed kinds. Right must be Duration or Timestamp when Left
        // is a Timestamp, and otherwise exactly Left's kind, so in Percentage minus Numeric the
        // right side is checked against Percentage alone.
        foreach (var message in this.CheckFunctionArguments(
                     (Left, "left", [DataKind.Numeric, DataKind.Duration, DataKind.Currency, DataKind.Percentage,
                         DataKind.Timestamp]),
                     (Right, "right", Left.DataKind == DataKind.Timestamp ? [DataKind.Duration, DataKind.Timestamp] : [Left.DataKind])
                 ))
        {
            yield return message;
        }
    }

    public override IExpression ToAstExpression(IAstExpressionResolver resolver) =>
        (Left.DataKind, Right.DataKind) switch
        {
            (DataKind.Timestamp, DataKind.Duration) => new DateAdd(DateTimePart.MILLISECOND, new Negation(Right.ToAstExpression(resolver)), Left.ToAstExpression(resolver)),
            (DataKind.Duration, DataKind.Timestamp) => new DateAdd(DateTimePart.MILLISECOND, new Negation(Left.ToAstExpression(resolver)), Right.ToAstExpression(resolver)),
            (DataKind.Timestamp, DataKind.Timestamp) => new DateDiff(DateTimePart.MILLISECOND, Right.ToAstExpression(resolver), Left.ToAstExpression(resolver)), //expr1 - expr2 -> DATEDIFF(MILLISECOND, expr2, expr1)
            _ => new Subtraction(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver))
        };

    public override string ToString()
    {
        var stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("OperatorSubtract");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        return base.PrintMembers(builder);
    }
    public override int GetHashCode()
    {
        // dataKind takes part in the hash and in Equals even though it follows from Left and
        // Right.
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<DataKind>.Default.GetHashCode(dataKind);
    }
    public bool Equals(OperatorSubtract? other)
    {
        return (object)this == other || base.Equals(other) && System.Collections.Generic.EqualityComparer<DataKind>.Default.Equals(dataKind, other.dataKind);
    }
    private OperatorSubtract(OperatorSubtract original) : base(original)
    {
        dataKind = original.dataKind;
    }
}
