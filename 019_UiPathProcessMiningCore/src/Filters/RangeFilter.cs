/*
 * Base for filters that test one field against a typed range, where the comparison itself comes
 * from FilterRange.ToAst.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public abstract class RangeFilter<T, TT> : SingleFieldFilter
    where T : struct, IComparable
    where TT : INodeDataType, new()
{
    public FilterRange<T, TT> Range { get; }

    protected RangeFilter(IField dimension, FilterRange<T, TT> range, bool invert) : base(dimension, invert)
    {
        Range = range;
    }

    public override bool IncludesNull => false;

    /// <summary>
    /// Resolves the filtered field through lookup and hands the resulting expression to the range,
    /// which builds the bounds check.
    /// </summary>
    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        return Range.ToAst(lookup(Dimension));
    }
}
