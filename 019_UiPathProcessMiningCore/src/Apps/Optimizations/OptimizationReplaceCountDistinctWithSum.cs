using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;


/// <summary>
/// Optimization that enables replacing `CountDistinct(a)` per `g` by `Sum(b)` per `g` when a joins b by 1-to-0..1.
/// Should only be used if `g` column(s) uniquely identify a pair `(a,b)`.<br />
/// Example:
/// A->B->C where  A->B is 1-to-1 (or 1-to-0..1), and B->C is N-to-1.<br />
/// Then CountDistinct(a) per c can equivalently be replaced by Sum(b) per c, because
/// the pair (a, b) uniquely identifies c.<br />
/// </summary>
/// <param name="OriginalArgument">The original argument in the `CountDistinct`.</param>
/// <param name="ReplacementArgument">The replacement argument in the `Sum`.</param>
/// <param name="GroupBy">The GroupBy fields in the metric. Must uniquely identify the pair (OriginalArgument, ReplacementArgument).</param>
/// <param name="ForeignKey">FK from original argument table to replace argument table. If null, FK columns are inferred.</param>
public class OptimizationReplaceCountDistinctWithSum(
    ColumnField originalArgument,
    ColumnField replacementArgument,
    HashSet<ColumnField> groupBy,
    ColumnField? foreignKey = null)
    : OptimizationBase, IOptimization
{
    public ColumnField OriginalArgument { get; init; } = originalArgument;

    public ColumnField ReplacementArgument { get; init; } = replacementArgument;

    public HashSet<ColumnField> GroupBy { get; init; } = groupBy;
    public ColumnField? ForeignKey { get; init; } = foreignKey;

    public static bool IsReferenceFieldFor(IField? maybeReference, IField other)
    {
        // True only for a reference field pointing at exactly `other`; null or any other field
        // type yields false.
        return maybeReference is ReferenceField reference && reference.Reference.Equals(other);
    }

    public bool MatchesOriginalArgument(IField field)
    {
        // The argument may appear either as the column itself or as a reference field to it, so
        // both forms count as a match.
        return OriginalArgument.Equals(field) || IsReferenceFieldFor(field, OriginalArgument);
    }

    /// <inheritdoc />
    public override Aggregate OptimizeAggregate(AppModel app, Aggregate aggregate, MetricDataRequest request)
    {
        // Only CountDistinct is rewritten; every other aggregate is returned unchanged.
        if (aggregate.Aggregation != AggregationFunction.CountDistinct)
            return aggregate;

        // Binned or process-cropped requests change the grouping or the rows, so uniqueness of (a,
        // b) per group is no longer guaranteed.
        if (request.Binning is not null)
            return aggregate;
        // Do not optimize if ProcessCropping is set
        if (request.ProcessCropping() is not null)
            return aggregate;

        // Only a plain field reference can be swapped; a computed expression is left alone.
        if (aggregate.Expression is not FieldReference { Field: var argument } argumentField)
            return aggregate;
        if (!MatchesOriginalArgument(argument))
            return aggregate;

        var argumentId = argument.Id;
        // The argument must be a case id of some process, from cases, transitions or the event
        // log; otherwise no rewrite happens.
        var process = app.Processes.FirstOrDefault(p =>
            argumentId == p.Cases.CaseId.Id || argumentId == p.Transitions?.CaseId.Id ||
            argumentId == p.EventLog.CaseId?.Id);
        if (process is null)
            return aggregate;

        var opGroupBy = GroupBy.Cast<IField>().ToHashSet();

        // The request must group by exactly the configured fields, no more and no fewer, or the
        // uniqueness assumption breaks.
        if (!opGroupBy.SetEquals(request.GroupBy))
            return aggregate;

        // Check that the fields in the metric that determine the join between argument and replacementfields but which are not part of GroupBy, makes the join 1-to-0..1

        var graphPath = app.TableGraph.GetPath(argument.Table, ReplacementArgument.Table);
        // If the request touches any table outside the join path, extra joins could duplicate rows
        // and Sum would overcount.
        var tablesInPath = new HashSet<Table>([argument.Table, ..graphPath.Select(p => p.Table)]);
        var requestOutputTables = request.GetOutputTables(CreateMinimalSpanningTree.Yes);
        if (!tablesInPath.SetEquals(requestOutputTables))
            return aggregate;

        // I don't think we can have something like:
        // filters: t.name === 'foo' || t.name === 'bar' ... and we don't know what are the all values of t.name
        // same applies for nonexistent number like {name: "test", values:[]} for t.name
        // I think so far in the places where optimization of countdistinct -> sum is applicable the filters cannot be present
        // But maybe in future this can change
        if (request.Filters.Filters.Any(list => list.Any(f =>
                f.Table != OriginalArgument.Table &&
                !FilterSpec.IsPmtActivityNodesFilter(f, process) &&
                !FilterSpec.IsVariationSliderFilter(f, process) &&
                !FilterSpec.IsNullEdgeOrNodeFilter(f, process))))
        {
            // Any filter outside the original table, except the listed process filters, could drop
            // rows unevenly and break the equivalence.
            return aggregate;
        }

        // Filters on the aggregate itself also block the rewrite.
        if (aggregate.Filters.Any())
            return aggregate;

        // The original aggregate id is kept so the result still maps to the same output column.
        return new SumAggregate(aggregate.Id,
            new FieldReference(argumentField.Id, ReplacementArgument),
            []);
    }

    public HashSet<Table> GetAllTables()
    {
        // Duplicates collapse in the set, so a table shared by several fields appears once.
        return new[] { OriginalArgument.Table, ReplacementArgument.Table }
            .Concat(GroupBy.Select(x => x.Table))
            .ToHashSet();
    }
}
