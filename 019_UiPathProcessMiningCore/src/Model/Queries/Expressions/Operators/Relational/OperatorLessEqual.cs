using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

/// <summary>
/// Represents a boolean operator 'less than or equal' for comparing two expressions.
/// </summary>
public sealed record OperatorLessEqualDto : OperatorRelationalOrderingDto, IEquatable<OperatorLessEqualDto>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorLessEqualDto);

    /// <inheritdoc />
    public override OperatorType Operation => OperatorType.LessEqual;

    /// <inheritdoc />
    public override OperatorLessEqual ToModel(IAppObjectResolver resolver)
        => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
}

/// <summary>
/// Represents a boolean operator 'less than or equal' for comparing two expressions.
/// </summary>
public sealed record OperatorLessEqual : OperatorRelationalOrdering, IEquatable<OperatorLessEqual>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorLessEqual);

    /// <inheritdoc cref="OperatorLessEqual" />
    public OperatorLessEqual(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right)
        : base(id, OperatorType.LessEqual, left, right)
    {
    }

    /// <inheritdoc/>
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new BooleanOperatorLessEqual(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
