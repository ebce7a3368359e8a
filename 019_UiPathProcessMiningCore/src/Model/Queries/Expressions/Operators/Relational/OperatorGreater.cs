namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

using UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Represents a boolean operator 'greater' for comparing two expressions.
/// </summary>
public sealed record OperatorGreaterDto : OperatorRelationalOrderingDto, IEquatable<OperatorGreaterDto>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorGreaterDto);

    /// <inheritdoc />
    public override OperatorType Operation => OperatorType.Greater;

    /// <inheritdoc />
    public override OperatorGreater ToModel(IAppObjectResolver resolver)
        => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
}

/// <summary>
/// Represents a boolean operator 'greater' for comparing two expressions.
/// </summary>
public sealed record OperatorGreater : OperatorRelationalOrdering, IEquatable<OperatorGreater>
{
    /// <inheritdoc />
    protected override Type EqualityContract => typeof(OperatorGreater);

    /// <inheritdoc cref="OperatorGreater" />
    public OperatorGreater(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right)
        : base(id, OperatorType.Greater, left, right)
    {
    }

    /// <inheritdoc />
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new BooleanOperatorGreater(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
}
