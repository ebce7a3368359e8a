namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Represents a resolver for AST expressions.
/// It allows extending the set of AST which can be processed through the ANTLR translator.
/// </summary>
public record AstExpressionResolver : IAstExpressionResolver
{
    /// <summary>
    /// Resolves an aggregate function to its corresponding aggregate type or expression.
    /// If the text is not valid, return None.
    /// </summary>
    public required ResolveAggregateFunc ResolveAggregate { get; init; }

    /// <summary>
    /// Resolves a field fully qualified name to its actual field id.
    /// </summary>
    public required ResolveFieldFqnFunc ResolveField { get; init; }

    /// <summary>
    /// Resolves an expression using AST
    /// </summary>
    public required ResolveExpressionFunc ResolveExpression { get; init; }
}
