/*
 * Holds the inputs for validating a calculated field's expression: its table, the field, fields it
 * must not reference, the table graph, a scope, options and an optional RbacFilter.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record ValidationContext : IValidationContext
{
    public ValidationContext(ExpressionScope expressionScope)
    {
        // The scope is checked here, before the object initializer sets the required members, so a
        // None scope fails first.
        if (expressionScope == ExpressionScope.None)
            throw new ArgumentException("Expression context can never be 'None'", nameof(expressionScope));
        ExpressionScope = expressionScope;
    }


    /// <inheritdoc cref="IValidationContext.Table"/>
    public required Table Table { get; init; }

    public required CalculatedField CalculatedField { get; init; }

    /// <inheritdoc cref="IValidationContext.DisallowedFields"/>
    public required ISet<IField> DisallowedFields { get; init; }

    /// <inheritdoc cref="IValidationContext.TableGraph"/>
    public required TableGraph TableGraph { get; init; }

    /// <inheritdoc cref="IValidationContext.ExpressionScope"/>
    public ExpressionScope ExpressionScope { get; init; }

    /// <inheritdoc cref="IValidationContext.ValidationOptions"/>
    public required ExpressionValidationOptions ValidationOptions { get; init; }

    /// <summary>
    /// Stays null unless set; it is neither required nor set by the constructor.
    /// </summary>
    public CombineOrFilter? RbacFilter { get; init; }
}
