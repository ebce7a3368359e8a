/*
 * Rewrites Count and CountDistinct aggregates over one original field so they read a replacement
 * field instead, and rewrites string value filters on that field into optimized filters that carry
 * the replacement field and mapping table name. OptimizeAggregate returns the input aggregate
 * untouched unless every check passes. Filter rewriting recurses through table filters, keeping
 * each one's table and invert flag.
 */
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public class OptimizationStringToNumber(IField originalField, IField replacementField, string mappingTable)
    : OptimizationBase, IOptimization
{
    public IField OriginalField { get => originalField; }
    public IField ReplacementField { get => replacementField; }

    /// <inheritdoc />
    public override Aggregate OptimizeAggregate(AppModel app, Aggregate aggregate, MetricDataRequest request)
    {
        if (aggregate.Aggregation != AggregationFunction.CountDistinct && aggregate.Aggregation != AggregationFunction.Count)
            return aggregate;

        if (aggregate.Expression is not FieldReference { Field: var argument} fieldReference)
            return aggregate;

        if (argument != originalField)
            return aggregate;

        // The new field reference reuses the old reference id and keeps the aggregate's own
        // filters, so only the counted column changes.
        return aggregate.CreateAggregateOfType(new FieldReference(fieldReference.Id, replacementField), aggregate.Filters);
    }

    private IList<Filter> OptimizeFilterList(IList<Filter> filterList) => filterList.Select(f => OptimizeFilter(f)).ToList();

    private Filter OptimizeFilter(Filter filter)
    {
        switch (filter)
        {
            case StringValueFilter svf:
                if (svf.Dimension != originalField)
                    return filter;
                // The original dimension, string values and invert flag carry over unchanged into
                // the new filter.
                return new OptimizedStringValueFilter(svf.Dimension, replacementField, mappingTable, svf.Values, filter.Invert);
            case TableWithFilter twf:
                var filterList = OptimizeFilterList(twf.Filters.ToList());
                return new TableWithFilter(twf.Table, filterList.AsReadOnly(), twf.Invert);
        }
        return filter;
    }
}
