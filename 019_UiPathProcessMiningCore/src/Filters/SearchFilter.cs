/*
 * Matches one field against a prefix, suffix or substring pattern by building a contains
 * expression that uses '^' as the escape character. A null or empty pattern matches every row. The
 * literal text null, in any case, also lets null values match.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class SearchFilter : SingleFieldFilter
{
    public SearchFilter(IField dimension, string pattern, bool invert, SearchFilterType filterType = SearchFilterType.Default)
        : base(dimension, invert)
    {
        Pattern = pattern;
        FilterType = filterType;
    }

    public string Pattern { get; }

    public SearchFilterType FilterType { get; }

    /// <summary>
    /// This holds only for the pattern text null, compared case-insensitively.
    /// </summary>
    public override bool IncludesNull => string.Equals(Pattern, "null", StringComparison.OrdinalIgnoreCase);

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // The filter short-circuits to true here, so it filters nothing.
        if (string.IsNullOrEmpty(Pattern))
        {
            return new ConstantTrue();
        }

        // Escaping runs before the % wildcards are added, so the added wildcards are not escaped.
        var escapedPattern = DataQueryBuilderUtils.EscapeSearchTerm(Pattern);

        // Example: pattern abc gives abc% for StartsWith, %abc for EndsWith, and %abc% for Default
        // or any other type.
        var pattern = FilterType switch
        {
            SearchFilterType.StartsWith => new ParameterValue(escapedPattern + "%", new DataTypeText()),
            SearchFilterType.EndsWith => new ParameterValue("%" + escapedPattern, new DataTypeText()),
            _ => new ParameterValue("%" + escapedPattern + "%", new DataTypeText()),
        };

        // The caret is the escape character the escaped pattern is matched with.
        var escape = new ParameterValue("^", new DataTypeText());

        if (IncludesNull)
        {
            return new OrNode(
            [
                new ContainsOperator(lookup.Invoke(Dimension), pattern, escape, false),
                new IsNullOperator(lookup.Invoke(Dimension))
            ]);
        }
        else
        {
            return new ContainsOperator(lookup.Invoke(Dimension), pattern, escape, false);
        }
    }
}
