/*
 * Restricts Table to rows whose integer dimension is in _values and not in _invertedValues. Each
 * list is wrapped in a non-inverted IntValueFilter inside a TableWithFilter, and the AST of the
 * inverted list is negated with Not. The parts are combined with AND.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class ActivityFilter : SingleFieldFilter
{
    private readonly IReadOnlyCollection<int> _values;

    private readonly IReadOnlyCollection<int> _invertedValues;

    public ActivityFilter(
        Table table,
        IField dimension,
        IReadOnlyCollection<int> values,
        IReadOnlyCollection<int> invertedValues,
        bool invert)
        : base(dimension, invert)
    {
        _values = values;
        _invertedValues = invertedValues;
        Table = table;
    }

    public override Table Table { get; }

    public override bool IncludesNull => false;

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        var parts = new List<IBooleanExpression>();

        // An empty list adds no condition, so either list can be left empty to skip that side.
        if (_values.Count > 0)
        {
            parts.Add(new TableWithFilter(
                    Table,
                    new[] { new IntValueFilter(Dimension, _values, false) },
                    false)
                .ToAst(context, lookup));
        }

        if (_invertedValues.Count > 0)
        {
            parts.Add(new Not(new TableWithFilter(
                    Table,
                    new[]
                    {
                        new IntValueFilter(Dimension, _invertedValues, false),
                    },
                    false)
                .ToAst(context, lookup)));
        }

        return new AndNode(parts);
    }
}
