using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

/// <summary>
/// Represents a boolean operator 'equal' for comparing two expressions.
/// </summary>
public sealed record OperatorEqualDto : OperatorRelationalEqualityDto, IEquatable<OperatorEqualDto>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorEqualDto);

    /// <inheritdoc />
    public override OperatorType Operation => OperatorType.Equal;

    /// <inheritdoc />
    public override OperatorEqual ToModel(IAppObjectResolver resolver)
        => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
}

/// <summary>
/// Represents a boolean operator 'equal' for comparing two expressions.
/// </summary>
public sealed record OperatorEqual : OperatorRelationalEquality, IEquatable<OperatorEqual>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorEqual);

    /// <inheritdoc cref="OperatorEqual" />
    public OperatorEqual(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right)
        : base(id, OperatorType.Equal, left, right)
    {
    }

    /// <inheritdoc />
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new BooleanOperatorEqual(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
