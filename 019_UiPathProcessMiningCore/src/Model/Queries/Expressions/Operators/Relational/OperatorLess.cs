using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

/// <summary>
/// Represents a boolean operator 'less' for comparing two expressions.
/// </summary>
public sealed record OperatorLessDto : OperatorRelationalOrderingDto, IEquatable<OperatorLessDto>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorLessDto);

    /// <inheritdoc />
    public override OperatorType Operation => OperatorType.Less;

    /// <inheritdoc />
    public override OperatorLess ToModel(IAppObjectResolver resolver)
        => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
}

/// <summary>
/// Represents a boolean operator 'less' for comparing two expressions.
/// </summary>
public sealed record OperatorLess : OperatorRelationalOrdering, IEquatable<OperatorLess>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorLess);

    /// <inheritdoc cref="OperatorLess" />
    public OperatorLess(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right)
        : base(id, OperatorType.Less, left, right)
    {
    }

    /// <inheritdoc />
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new BooleanOperatorLess(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
