namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

/// <summary>
/// Represents a boolean operator 'relational' for comparing two expressions.
/// </summary>
public abstract record OperatorRelational
    : Operator, IEquatable<OperatorRelational>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorRelational);

    /// <inheritdoc />
    protected OperatorRelational(ExpressionNodeId? id, OperatorType operation, ExpressionNode left, ExpressionNode right)
        : base(id, operation, left, right)
    {
    }
}
