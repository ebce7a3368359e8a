using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Represents a filter that matches cases based on a set of values on a dimension.
/// </summary>
public abstract class ValueFilter<T> : SingleFieldFilter
{
    protected abstract bool FallbackToTextCompare { get; }

    /// <summary>
    /// Represents a filter that matches cases based on a set of values on a dimension.
    /// </summary>
    /// <param name="dimension">The dimension upon which the filter is active.</param>
    /// <param name="values">Collection of values to filter for.</param>
    /// <param name="type">Type of the field, used to coerce values to a proper format.</param>
    /// <param name="invert">If true, it inverts the filter.</param>
    protected ValueFilter(IField dimension, IReadOnlyCollection<T> values, INodeDataType type, bool invert)
        : base(dimension, invert)
    {
        Values = values;
        Type = type;
    }

    /// <summary>
    /// A collection of strings, to one of which the value of the field must be equivalent.
    /// </summary>
    public IReadOnlyCollection<T> Values { get; }

    /// <summary>
    /// Null values sit outside the IN list, so inclusion of null rows depends only on whether the
    /// collection holds a null; inverting flips that answer.
    /// </summary>
    public override bool IncludesNull => Invert != (Values.Any(v => v is null));

    protected INodeDataType Type { get; init; }

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        List<IBooleanExpression> outerDisjunction = new();

        IExpression field = lookup(Dimension);

        // SQL IN never matches null, so a null in Values needs its own IS NULL branch to match
        // empty fields.
        if (Values.Any(i => i is null))
        {
            IBooleanExpression isNull = new IsNullOperator(field);
            outerDisjunction.Add(isNull);
        }

        if (Values.Any(i => i is not null))
        {
            // Both sides are cast to text when FallbackToTextCompare is set, so field and
            // parameters compare as strings rather than in the field's own type.
            List<IBooleanExpression> valueFilterConjunction = new()
            {
                new Not(new IsNullOperator(field)), // Apply IN only to non-nulls.
                new InOperator(
                    FallbackToTextCompare ? new Cast(field, new DataTypeText()) : field,
                    new ExpressionList([
                        ..Values.Where(v => v is not null).Select(v => new ParameterValue(v, Type))
                            .Select<ParameterValue, IExpression>(v => FallbackToTextCompare ? new Cast(v, new DataTypeText()) : v)
                    ]))
            };
            outerDisjunction.Add(new AndNode(valueFilterConjunction));
        }

        // With an empty Values collection neither branch is added and the OR has no operands.
        return new OrNode(outerDisjunction);
    }
}
