using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

/// <summary>
/// Represents a boolean operator 'greater than or equal' for comparing two expressions.
/// </summary>
public sealed record OperatorGreaterEqualDto : OperatorRelationalOrderingDto, IEquatable<OperatorGreaterEqualDto>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorGreaterEqualDto);

    /// <inheritdoc />
    public override OperatorType Operation => OperatorType.GreaterEqual;

    /// <inheritdoc />
    public override OperatorGreaterEqual ToModel(IAppObjectResolver resolver)
        => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
}

/// <summary>
/// Represents a boolean operator 'greater than or equal' for comparing two expressions.
/// </summary>
public sealed record OperatorGreaterEqual : OperatorRelationalOrdering, IEquatable<OperatorGreaterEqual>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorGreaterEqual);

    /// <inheritdoc cref="OperatorGreaterEqual" />
    public OperatorGreaterEqual(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right)
        : base(id, OperatorType.GreaterEqual, left, right)
    {
    }

    /// <inheritdoc />
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new BooleanOperatorGreaterEqual(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
