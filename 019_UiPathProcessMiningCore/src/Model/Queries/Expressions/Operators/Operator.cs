using System.Text;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource.Constant;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators;

/// <summary>
/// Base for binary operators. The operation and both operands are re-declared as init properties,
/// each set from its constructor parameter.
/// </summary>
public abstract record Operator(
    ExpressionNodeId? Id,
    OperatorType Operation,
    ExpressionNode Left,
    ExpressionNode Right) : ExpressionNode(Id)
{
    public OperatorType Operation { get; init; } = Operation;

    public override string Name => Operation.GetEnumMemberValue();

    public ExpressionNode Left { get; init; } = Left;

    public ExpressionNode Right { get; init; } = Right;

    public override ExpressionNodeType Type => ExpressionNodeType.Operator;

    protected override string QueryPrefix => base.QueryPrefix + ":Operator";

    /// <summary>
    /// Validates the current node and returns an enumerable collection of tuples containing the node and its validation message.
    /// </summary>
    /// <param name="context">A <see cref="IValidationContext"/> containing information about the current validation.</param>
    /// <returns>An enumerable collection of tuples containing the node and its validation message.</returns>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        var nodes = new List<(ExpressionNode, MessageDetails)>();
        // Only the two direct operands are checked, Left before Right, so messages come out in
        // that order. Deeper nodes are not visited here.
        nodes.AddRange(ValidatingQueryConstantInOperator(Left));
        nodes.AddRange(ValidatingQueryConstantInOperator(Right));
        return nodes.AsReadOnly();
    }

    /// <summary>
    /// Validates a query expression node for the constant operator.
    /// </summary>
    /// <param name="node">The query expression node to be validated.</param>
    /// <returns>An enumerable collection of tuples containing the query expression node and the validation message details.</returns>
    internal static IEnumerable<(ExpressionNode, MessageDetails)> ValidatingQueryConstantInOperator(ExpressionNode node)
    {
        // Only a constant that may yield null is flagged. A nullable operand that is not a
        // constant passes.
        if (node is Constant { } constant && constant.MayReturnNull())
        {
            yield return ((node, new MessageDetails(ErrorMessageKeys.ConstantNullInCompareOperator,
                new Dictionary<string, string>())));
        }
    }

    /// <summary>
    /// The result may be null if either operand may be null.
    /// </summary>
    public override bool MayReturnNull() => Left.MayReturnNull() || Right.MayReturnNull();

    public override IEnumerable<ExpressionNode> ListChildren() => [Left, Right];

    public override string ToString()
    {
        var builder = new StringBuilder();
        // Prints the fixed label "Operator" rather than the runtime type name.
        builder.Append("Operator");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Appends the members of the <see cref="Operator"/> object to the provided <see cref="StringBuilder"/>.
    /// </summary>
    /// <param name="builder">The <see cref="StringBuilder"/> to append the members to.</param>
    /// <returns><c>true</c> if any members were appended; otherwise, <c>false</c>.</returns>
    protected override bool PrintMembers(StringBuilder builder)
    {
        // The comma is added only when the base printed members, so there is never a leading
        // separator.
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        builder.Append("Operation = ");
        builder.Append(Operation.ToString());
        builder.Append(", Left = ");
        builder.Append(Left);
        builder.Append(", Right = ");
        builder.Append(Right);
        // Always true, since Operation and both operands are always printed.
        return true;
    }
}
