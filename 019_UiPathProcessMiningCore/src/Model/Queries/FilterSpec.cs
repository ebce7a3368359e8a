/*
 * Turns nested groups of filter DTOs into a model filter specification, rejecting input it cannot
 * handle, and offers static helpers that rewrite flat filter sequences. FromDto checks each group,
 * converts every DTO through the app's resolver, then rejects nested table filters.
 * MergeInvertedValueFilters folds inverted single value filters that share a table, concrete type
 * and dimension into one. RemoveNoOpPmtActivityNodesFilters strips node-type filters per process
 * and prunes case-table subqueries left empty. The remaining predicates classify a single filter
 * against a process definition.
 */
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record FilterSpec
{
    /// <summary>
    /// Outer list of filter groups; it defaults to an empty list, so it is non-null unless an
    /// initializer sets it otherwise.
    /// </summary>
    [JetBrains.Annotations.NotNull] [UsedImplicitly]
    public IList<IReadOnlyCollection<Filter>> Filters { get; init; } = new List<IReadOnlyCollection<Filter>>();

    /// <summary>
    /// Any null group fails the whole request. Because the chained Selects are lazy, each filter
    /// passes the ByCase check, the edge-dimension check and ToModel before the next filter is
    /// looked at. So a later invalid filter is found only after earlier ones have been converted.
    /// </summary>
    public static FilterSpec FromDto([JetBrains.Annotations.NotNull] FilterSpecDto dto, AppModel app)
    {
        if (dto.Any(inner => inner == null))
        {
            throw new BadRequestException(ErrorMessageKeys.InvalidFilterSpec);
        }

        var filters = dto
                     .Select(filterdtos => filterdtos
                                          .Select(f =>
                                          {
                                              if (f.ByCase != null)
                                                  throw new BadRequestException(
                                                      ErrorMessageKeys.ByCasePerFilterUnsupported);
                                              return f;
                                          }).Select(f =>
                                          {
                                              // not supported in APIV2
                                              if (f is NullableEdgeFilterDtoV1 nullableEdgeFilter &&
                                                  nullableEdgeFilter.Dimension is not null)
                                                  throw new BadRequestException(
                                                      ErrorMessageKeys.DimensionForEdgeFilterUnsupported);
                                              return f;
                                          })
                                          .Select(f => f.ToModel(app.Resolver)).ToList())
                     .ToList();
        // Looking only at top-level members and their direct children is enough: any deeper
        // nesting also puts a TableWithFilter directly inside another. The lambda parameter
        // shadows the outer filters variable.
        if (filters.Any(filters => filters.Any(outer =>
                outer is TableWithFilter twf && twf.Filters.Any(inner => inner is TableWithFilter))))
            throw new BadRequestException(ErrorMessageKeys.FilterWithNestingUnsupported);

        return new FilterSpec
        {
            Filters = filters.Select(IReadOnlyCollection<Filter> (filters) => filters).ToList()
        };
    }

    /// <summary>
    /// A candidate is an inverted TableWithFilter with exactly one non-inverted inner filter whose
    /// direct base type is ValueFilter&lt;&gt;. Candidates are grouped by table, concrete filter
    /// type and dimension. For example, inverted Cases[status in {A}] and inverted Cases[status in
    /// {A, B}] become one inverted Cases[status in {A, B}]. The input is enumerated several times,
    /// so it should be re-enumerable.
    /// </summary>
    public static IEnumerable<Filter> MergeInvertedValueFilters(IEnumerable<Filter> filters)
    {
        var invertedValueFiltersByCategory = filters.OfType<TableWithFilter>()
                                                    .Where(twf => twf.Invert && twf.Filters.Count == 1 &&
                                                                  twf.Filters.All(x => !x.Invert &&
                                                                                       x.GetType().BaseType is
                                                                                           { IsGenericType: true } k &&
                                                                                       k.GetGenericTypeDefinition() ==
                                                                                       typeof(ValueFilter<>)))
                                                    .SelectMany(twf => twf.Filters.Select(f => (twf, f)))
                                                    .GroupBy(t => new MergableValueFilterCategory(t.twf.Table,
                                                                                                  t.f.GetType(),
                                                                                                  (t.f as
                                                                                                      SingleFieldFilter)!
                                                                                                  .Dimension))
                                                    .ToDictionary(kv => kv.Key, kv => kv.ToList());
        // Each key comes from the grouping, so it is unique, and Add cannot hit a duplicate key.
        var mergedFilters = new Dictionary<MergableValueFilterCategory, SingleFieldFilter>();
        foreach (var kv in invertedValueFiltersByCategory)
        {
            // The dispatch is by the concrete type's simple name. The merged values are
            // de-duplicated, and even a group of one is rebuilt as a new filter. Any other
            // ValueFilter<> subtype throws NotImplementedException.
            mergedFilters.Add(kv.Key, kv.Key.ValueType.Name switch
            {
                nameof(BooleanValueFilter) => new BooleanValueFilter(kv.Key.Dimension, kv.Value
                                                                                        .Select(t => t.Item2)
                                                                                        .Cast<BooleanValueFilter>()
                                                                                        .SelectMany(vf => vf.Values)
                                                                                        .Distinct().ToList(),
                                                                     invert: false),
                nameof(NumericValueFilter) => new NumericValueFilter(kv.Key.Dimension,
                                                                     kv.Value.Select(t => t.Item2)
                                                                       .Cast<NumericValueFilter>()
                                                                       .SelectMany(vf => vf.Values).Distinct()
                                                                       .ToList(), invert: false),
                nameof(StringValueFilter) => new StringValueFilter(kv.Key.Dimension, kv.Value.Select(t => t.Item2)
                                                                      .Cast<StringValueFilter>().SelectMany(vf =>
                                                                          vf.Values).Distinct().ToList(),
                                                                   invert: false),
                _ => throw new NotImplementedException($"Unhandled ValueFilter<> type {kv.Key.ValueType}")
            });
        }

        // Except yields distinct elements, so untouched filters that are equal to each other
        // collapse to one as well. The merged filters are appended after the untouched ones and
        // rewrapped as inverted table filters.
        return filters
              .Except(invertedValueFiltersByCategory.SelectMany(kv => kv.Value.Select(t => t.Item1)))
              .Concat(mergedFilters.Select(kv =>
                  new TableWithFilter(kv.Key.Table, [kv.Value], invert: true))).ToList();
    }

    /// <summary>
    /// The processes are applied one after another, each taking the previous one's result as its
    /// input.
    /// </summary>
    public static IEnumerable<Filter> RemoveNoOpPmtActivityNodesFilters(IEnumerable<Filter> filters,
                                                                        IEnumerable<IProcessDefinition> processes,
                                                                        ISet<Table> outputTables)
        => processes.Aggregate(filters,
                               (current, process) =>
                                   RemoveNoOpPmtActivityNodesFilters(current, process, outputTables));

    /// <summary>
    /// A node-type filter can be dropped only when it is the sole top-level filter on the event log
    /// table, the case table is an output and the event log table is not. The Where then removes
    /// every filter that matches the predicate.
    /// </summary>
    public static IEnumerable<Filter> RemoveNoOpPmtActivityNodesFilters(IEnumerable<Filter> filters,
                                                                        [NotNull] IProcessDefinition process,
                                                                        ISet<Table> outputTables)
    {
        // Counts only top-level filters; filters inside subqueries are handled by the recursive
        // call below.
        var nodesFilterCount = filters.Count(f => f.Table == process.EventLog.EventLogTable);

        // if table is not part of the output,
        // and it's only used for the non-pmt-related Pmt activity nodes filter,
        // then we can get rid of the filter
        if (nodesFilterCount == 1 && outputTables.Contains(process.CaseIdentifier.Table) &&
            !outputTables.Contains(process.EventLog.EventLogTable))
            filters = filters.Where(f => !IsPmtActivityNodesFilter(f, process));

        // filter out any empty subqueries from the output
        filters = filters.Select(filter => filter is TableWithFilter { Table: var t, Invert: false } twf &&
                                           t == process.CaseIdentifier.Table
                                               ? new TableWithFilter(twf.Table,
                                                                     RemoveNoOpPmtActivityNodesFilters(twf.Filters,
                                                                                                       process,
                                                                                                       new HashSet<
                                                                                                           Table>
                                                                                                           {
                                                                                                               process
                                                                                                                  .CaseIdentifier
                                                                                                                  .Table
                                                                                                           }).ToList(),
                                                                     twf.Invert)
                                               : filter)
                         .Where(filter => filter is not TableWithFilter { Filters: var innerFilters } ||
                                          innerFilters.Count != 0).ToList();
        // Non-inverted case-table subqueries are cleaned with the case table as their only output
        // table. For example, a subquery holding just nodeType in {0, 1} on the event log loses
        // that filter. Any TableWithFilter left with no inner filters, inverted or not and on any
        // table, is then dropped.
        return filters;
    }

    /// <summary>
    /// Matches only a non-inverted NumericValueFilter on the process's node-type dimension whose
    /// values include 0.
    /// </summary>
    public static bool IsPmtActivityNodesFilter([NotNull] Filter filter, [NotNull] IProcessDefinition process)
    {
        return filter is NumericValueFilter { Invert: false, Values: var values } nvf &&
               nvf.Dimension.Equals(process.EventLog.NodeType) && values.Contains(0);
    }

    /// <summary>
    /// Check if the filter is a base variation slider filter.
    /// </summary>
    public static bool IsVariationSliderFilter([NotNull] Filter filter, [NotNull] IProcessDefinition process)
    {
        // The process is matched by reference identity, so an equal but separate definition does
        // not count.
        if (filter is VariantFilter variantFilter)
        {
            return ReferenceEquals(variantFilter.Process, process);
        }

        return false;
    }

    public static bool IsNullEdgeOrNodeFilter(Filter filter, IProcessDefinition process)
    {
        if (filter is StringValueFilter svf)
        {
            // The dimensions are the node id and the two edge endpoints; membership uses the
            // fields' Equals.
            var validDimensions = new IField?[] { process.EventLog.NodeId, process.EdgeFrom, process.EdgeTo };
            // True only for an inverted filter whose single value is null.
            return validDimensions.Contains(svf.Dimension) &&
                   svf is { Invert: true, Values.Count: 1 } &&
                   svf.Values.First() is null;
        }

        return false;
    }

    /// <summary>
    /// Flattens the fields of every filter in every group; the result is deferred and reflects
    /// Filters at enumeration time.
    /// </summary>
    public IEnumerable<IField> GetFields()
        => Filters.SelectMany(l => l.SelectMany(f => f.GetFields()));

    /// <summary>
    /// Grouping key for MergeInvertedValueFilters; record equality compares the table, concrete
    /// filter type and dimension.
    /// </summary>
    private record MergableValueFilterCategory([JetBrains.Annotations.NotNull] Table Table,
                                               [JetBrains.Annotations.NotNull] Type ValueType,
                                               [JetBrains.Annotations.NotNull] IField Dimension);
}
