/*
 * Turns sets of filters into a chain of filtered subqueries. GenerateFilterSubQuery builds one
 * table-to-plan dictionary per filter set through CreateTableFilterPlans and applies those
 * dictionaries one after another to the input query. A plan is a group of tables that are joined
 * and filtered together. A many-to-one step along a filter's path widens the parent's plan, while
 * a one-to-many step starts a new plan that the parent restricts through a where-in key filter.
 * GetFilterConditions turns a plan into boolean expressions, calling ApplyFilterPlan for each
 * where-in source, and reports whether rows with null keys still pass.
 */
using System.Runtime.CompilerServices;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public static partial class FilterQueryBuilder
{
    /// <summary>
    /// outputTables must be non-empty, because First() supplies the table that ApplyFilterPlan
    /// starts from.
    /// </summary>
    public static ISubQuery GenerateFilterSubQuery(
        ISet<Table> outputTables,
        IList<IReadOnlyCollection<Filter>> requestFilters,
        Filter? ruleFilters,
        FieldSourceContext context,
        ISubQuery inputs,
        bool isProcessGraph,
        bool isConformance)
    {
        // With no request filter sets, one empty set is used, so the rule filter and the
        // process-specific filters still apply. For example, sets {A} and {B} with rule filter R
        // give plans for {A, R} and {B, R}.
        var perTableFilterPlans = (requestFilters.Count > 0 ? requestFilters : requestFilters.Append([]))
            .Select(filterSet => ruleFilters is null ? filterSet : filterSet.Append(ruleFilters))
            .Select(filterSet => FilterSpec.MergeInvertedValueFilters(filterSet))
            .Select(filterset => CreateTableFilterPlans(context, outputTables, filterset, isProcessGraph, isConformance))
            .ToList();

        // Each plan wraps the query produced by the previous one, so the result keeps only rows
        // that pass every filter set. The include-null flag in Item2 is dropped.
        var anyOutputTable = outputTables.First();
        return perTableFilterPlans
            .Aggregate(
                inputs,
                (query, filterplan) => ApplyFilterPlan(
                    context,
                    anyOutputTable,
                    query,
                    filterplan).Item1);
    }

    /// <summary>
    /// Maps every table that a filter reaches to a plan. Several tables can share one plan
    /// instance, so adding to a plan through one key changes it for all of them.
    /// </summary>
    public static Dictionary<Table, TableFilterPlan> CreateTableFilterPlans(
        FieldSourceContext context,
        ISet<Table> outputTables,
        IEnumerable<Filter> filters,
        bool isProcessGraph,
        bool isConformance)
    {
        var tableGraph = context.TableGraph;
        var anyOutputTable = outputTables.First();
        var perTableFilterPlans = new Dictionary<Table, TableFilterPlan>();
        // All output tables share this root plan. Every path step looks up its predecessor's plan,
        // and these entries are the starting points.
        var rootFilterPlan = new TableFilterPlan(
            outputTables.ToHashSet(),
            [],
            []);

        foreach (var outputTable in outputTables)
        {
            perTableFilterPlans[outputTable] = rootFilterPlan;
        }

        // Paths are measured from the first output table. Longest paths go first, so a filter on a
        // table that lies along an earlier, longer path finds its plan already present and only
        // adds a direct filter.
        var orderedFilters = filters.Select(f => (Filter: f, Path: tableGraph.GetPath(anyOutputTable, f.Table)))
            .OrderByDescending(path => path.Path.Count)
            .ToList();

        foreach (var (tableFilter, pathToFilterTable) in orderedFilters)
        {
            if (!perTableFilterPlans.ContainsKey(tableFilter.Table))
            {
                // Steps whose tables already have a plan are dropped, and planning continues from
                // there.
                var remainingPath = pathToFilterTable.Where(e => !perTableFilterPlans.ContainsKey(e.Table)).ToList();
                while (remainingPath.Count != 0)
                {
                    var firstStep = remainingPath.First();
                    // Consecutive steps with the same relationship type form one segment. For
                    // example, with steps M2O, M2O, O2M, the first two steps are one segment and
                    // the O2M step is the next.
                    var samePathSegment =
                        remainingPath.TakeWhile(step => step.Relation.Type == firstStep.Relation.Type);
                    remainingPath = remainingPath.Skip(samePathSegment.Count()).ToList();
                    var remainingTables = samePathSegment.Select(step => step.Table).ToList();

                    switch (firstStep.Relation.Type)
                    {
                        case RelationshipType.ManyToOne:
                        {
                            // For many-to-one, the table holding the key field owns the plan that
                            // the segment's tables join into.
                            var sourceTable = firstStep.Relation.RefField.Table;
                            perTableFilterPlans[sourceTable].Tables.UnionWith(remainingTables);
                            // The inverted null value filter on the primary key is added only when
                            // the current filter rejects nulls and the table has a primary key.
                            if (!tableFilter.IncludesNull && sourceTable.PrimaryKey is not null)
                            {
                                perTableFilterPlans[sourceTable].DirectFilters.Add(
                                    new NumericValueFilter(sourceTable.PrimaryKey, [null], true));
                            }

                            foreach (var table in remainingTables)
                            {
                                perTableFilterPlans[table] = perTableFilterPlans[sourceTable];
                            }

                            break;
                        }

                        case RelationshipType.OneToMany:
                        {
                            // For one-to-many, the referenced table gets a where-in filter on the
                            // key field. The segment gets its own plan, which also contains the
                            // referenced table so the referenced key can be joined in. The
                            // referenced table itself stays mapped to its old plan.
                            var targetTable = firstStep.Relation.RefField.Reference.Table;
                            perTableFilterPlans[targetTable].WhereInFilters.Add(firstStep.Relation.RefField);
                            var newFilterPlan = new TableFilterPlan(
                                remainingTables.Append(targetTable).ToHashSet(),
                                [],
                                []);
                            foreach (var table in remainingTables)
                            {
                                perTableFilterPlans[table] = newFilterPlan;
                            }

                            break;
                        }
                    }
                }
            }

            // When several tables share a plan, this filter restricts all of them.
            perTableFilterPlans[tableFilter.Table].DirectFilters.Add(tableFilter);
        }

        // Built for every planned table, so the lookups below succeed for any event log or
        // transitions table that has a plan.
        var processSpecificFilters =
            GetProcessSpecificFilters(
                context,
                perTableFilterPlans.Keys.ToHashSet(),
                isProcessGraph,
                isConformance);
        foreach (var process in context.Processes)
        {
            // This TryGetValue returns the plan or null. Event log and transitions filters are
            // added only when their table takes part in the query.
            var eventLogTable = perTableFilterPlans.TryGetValue(process.EventLog.EventLogTable);
            if (eventLogTable is not null)
            {
                eventLogTable.DirectFilters.AddRange(
                    processSpecificFilters[process][process.EventLog.EventLogTable]);
            }

            var transitionsTable = process.Transitions is not null
                ? perTableFilterPlans.TryGetValue(process.Transitions.TransitionsTable)
                : null;
            if (transitionsTable is not null)
            {
                transitionsTable.DirectFilters.AddRange(
                    processSpecificFilters[process][process.Transitions!.TransitionsTable]);
            }
        }

        return perTableFilterPlans;
    }

    /// <summary>
    /// For each process, maps each given table to its extra filters. The event log table takes its
    /// branch first, and any table other than the event log or transitions table gets none. The
    /// event log model-only filter is requested only when the process has no transitions table or
    /// that table is not among the given tables.
    /// </summary>
    public static Dictionary<IProcessDefinition, Dictionary<Table, IEnumerable<Filter>>> GetProcessSpecificFilters(
        FieldSourceContext context,
        ISet<Table> tables,
        bool isProcessGraph,
        bool isConformance) =>
        context.Processes.ToDictionary(
            process => process,
            process => tables.ToDictionary(
                table => table,
                IEnumerable<Filter> (table) => table switch
                {
                    _ when table == process.EventLog.EventLogTable => GetEventLogFilters(
                        context,
                        process,
                        (process.Transitions is null || !tables.Contains(process.Transitions.TransitionsTable)),
                        isProcessGraph,
                        isConformance),
                    _ when table == process.Transitions?.TransitionsTable => GetTransitionsFilters(context,
                        process,
                        isConformance),
                    _ => []
                }));

    /// <summary>
    /// Returns the plan's filter expressions for the table, and whether rows with a null key still
    /// pass. A plan with no filters yields no conditions and true.
    /// </summary>
    public static (IEnumerable<IBooleanExpression>, bool) GetFilterConditions(
        FieldSourceContext context,
        Table table,
        ResolveFieldFqnFunc lookup,
        Dictionary<Table, TableFilterPlan> filterPlans)
    {
        var filterPlan = filterPlans[table];
        if (filterPlan.DirectFilters.Count == 0 && filterPlan.WhereInFilters.Count == 0)
        {
            return ([], true);
        }

        var directFilters = filterPlan.DirectFilters.Select(f => f.ToAst(context, lookup));

        // Each where-in key filters this table by the distinct referenced-key values that survive
        // the source table's own plan. That plan is built and filtered through ApplyFilterPlan.
        var indirectFilters = filterPlan.WhereInFilters.Select(fk =>
            {
                var filterFieldSubQuery = new CalculatedFieldSourceSubQuery(
                    new ColumnFieldSourceSubQuery(filterPlans[fk.Table].Tables,
                        AllowedTables.AllReachableTables,
                        context.TableGraph,
                        context.MaterializedJoins),
                    context
                );
                var (filteredSourceQuery, includesNullSource) =
                    ApplyFilterPlan(context, fk.Table, filterFieldSubQuery, filterPlans);
                var keyExpression = filteredSourceQuery.MakeAvailable(fk.Reference);
                var sourceResultExpression = lookup(fk.Reference);
                var sourceFilter =
                    new SelectClause(new Distinct(),
                        [new ColumnExpression(keyExpression, null)],
                        new From(filteredSourceQuery.Build()),
                        null, null, null, null, null);
                // When the source lets nulls through and the ingestion version includes V5x0,
                // nulls are matched by coalescing to a replacement value, which is also unioned
                // into the key list. Otherwise an explicit IS NULL branch is OR-ed in, or constant
                // false when nulls are rejected.
                if (includesNullSource && context.IngestionVersion.IncludesVersion(IngestionVersions.V5x0))
                {
                    var indirectFilter = new InOperator(
                        new Coalesce(sourceResultExpression, SpecialPrimaryKeyValues.NullValueCompareableReplacement),
                        new InlineSubQuery(
                            new UnionList(
                                [
                                    new SelectClause(null, [
                                            new ColumnExpression(
                                                SpecialPrimaryKeyValues.NullValueCompareableReplacement, null)
                                        ],
                                        null, null, null, null,
                                        null, null),
                                    sourceFilter
                                ], null)));
                    return new IndirectFilter(indirectFilter, includesNullSource);
                }
                else
                {
                    var indirectFilter = new OrNode(
                    [
                        includesNullSource ? new IsNullOperator(sourceResultExpression) : new ConstantFalse(),
                        new InOperator(sourceResultExpression, new InlineSubQuery(
                            new SelectClause(null,
                                [new ColumnExpression(keyExpression, null)],
                                new From(filteredSourceQuery.Build()),
                                null, null, null, null, null)))
                    ]);
                    return new IndirectFilter(indirectFilter, includesNullSource);
                }
            }
        ).ToArray();

        // Null keys pass only if every where-in source passes nulls and IncludesNull holds for
        // this table's plan. With no where-in filters, All() is true, so the answer rests on
        // IncludesNull.
        return (directFilters.Concat(indirectFilters.Select(f => f.Filter)),
            indirectFilters.All(f => f.HasNullFilter) &&
            IncludesNull(filterPlans, table));
    }

    /// <summary>
    /// Recursive: true when every direct filter includes null and every where-in source plan does
    /// too. An empty plan returns true.
    /// </summary>
    public static bool IncludesNull(
        Dictionary<Table, TableFilterPlan> filterPlans,
        Table table)
    {
        var filterPlan = filterPlans[table];
        return filterPlan.DirectFilters.All(f => f.IncludesNull) &&
               filterPlan.WhereInFilters.All(fk => IncludesNull(filterPlans, fk.Table));
    }

    private static IEnumerable<Filter> GetEventLogFilters(
        FieldSourceContext context,
        IProcessDefinition process,
        bool includeTransitionsFilter,
        bool isProcessGraph,
        bool isConformance)
    {
        // Outside process graph queries, the event log is restricted to NodeType value 0.
        if (process.EventLog.NodeType is not null
            && !isProcessGraph)
        {
            yield return new NumericValueFilter(process.EventLog.NodeType,
                [0],
                invert: false);
        }

        // The model-only filter needs ingestion version V8x0 or later, a miner other than
        // directly-follows, an existing ModelOnly field, and no transitions table in the query.
        // Conformance queries keep rows whose flag is true; other queries keep rows whose flag is
        // false.
        if (context.IngestionVersion is not null
            && context.IngestionVersion.IncludesVersion(IngestionVersions.V8x0)
            && !process.Miner.IsDirectlyFollows()
            && process.EventLog.ModelOnly is {Exists: true } && includeTransitionsFilter)
        {
            yield return new BooleanValueFilter(process.EventLog.ModelOnly,
                [isConformance],
                false);
        }
    }

    /// <summary>
    /// Applies the same model-only rule as the event log, with the same version and miner
    /// conditions, on the transitions table.
    /// </summary>
    private static IEnumerable<Filter> GetTransitionsFilters(
        FieldSourceContext context,
        IProcessDefinition process,
        bool isConformance)
    {
        if (context.IngestionVersion is not null
            && context.IngestionVersion.IncludesVersion(IngestionVersions.V8x0)
            && !process.Miner.IsDirectlyFollows()
            && process.Transitions?.ModelOnly is {Exists: true })
        {
            yield return new BooleanValueFilter(process.Transitions.ModelOnly,
                [isConformance],
                false);
        }
    }

    /// <summary>
    /// Pairs a where-in condition with whether its source plan lets null keys through.
    /// </summary>
    private record IndirectFilter(IBooleanExpression Filter, bool HasNullFilter);
}
