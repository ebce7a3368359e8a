/*
 * Turns a data or metric request into a tree of nested subqueries. A base subquery is built over
 * the requested tables with the cropping-adjusted filter sets, and an optional binning layer is
 * added on top of it. An aggregation layer then groups by the requested fields, and a result layer
 * adds sorting, keyset pagination and a limit. When binning is requested, the aggregation step
 * groups on the column named by QueryConstants.BinColumnName, so the binning layer must already
 * wrap its input. Columns are fetched from each inner query through MakeAvailable, which each
 * layer calls on the layer beneath it.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;
using UiPath.ProcessMining.Core.Utils;
using DateTime = System.DateTime;
using TimeZoneInfo = System.TimeZoneInfo;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public static class DataQueryBuilderUtils
{
    /// <summary>
    /// This method can be used to group aggregates on the same base table. This results in
    /// more efficient queries.
    /// </summary>
    /// <param name="tableGraph">The graph containing the relations between the tables</param>
    /// <param name="fields">The list of columns used in the aggregation</param>
    /// <param name="processes">The process definitions</param>
    /// <param name="optimizations">The list of optimizations available to the context</param>
    /// <returns>Grouped aggregation columns</returns>
    public static IReadOnlyCollection<IReadOnlyCollection<AggregateField>> GroupAggregates(TableGraph tableGraph, IReadOnlyCollection<AggregateField> fields,
        IEnumerable<IProcessDefinition> processes, IList<IOptimization> optimizations)
    {
        // With no fields, one empty group is returned rather than no groups, so callers still get
        // a single collection to iterate.
        if (fields.Count == 0)
        {
            return new[] { fields };
        }
        // Group the aggregates by table
        var groupedAggregates = fields.GroupBy(@field => tableGraph.PrimaryTable(Enumerable.Select(@field.Aggregate.ListUsedFields(), instance => instance.Item2.Table).ToHashSet())).ToDictionary(g => g.Key, g =>  g.ToList());

        // Check if any of the grouped tables correspond to the case table of a process, in which case it might be possible
        // to join it with another table group, as an optimization
        foreach (var casesTable in processes.Select(p => p.CaseIdentifier.Table))
        {
            // If the corresponding aggregates can all be deduplicated, merge any other table group with it as long as it
            // doesn't cause an unscalable join
            if (groupedAggregates.TryGetValue(casesTable, out var typeAggregates) &&
                typeAggregates.TrueForAll(aggregate => aggregate.Aggregate.IsDuplicationInvariant()))
            {
                // Among the other groups that can be reached from the case table without an
                // unscalable join, the sort key is the pair size (always 2, since the case table's
                // own group is filtered out) minus the largest table count any optimization
                // returns for that pair. The smallest key wins. For example, an optimization that
                // returns one table gives a key of 1. With no optimizations every key is 2, so the
                // first eligible group in dictionary order is taken.
                var firstOther = groupedAggregates
                    .Where(group => group.Key != casesTable)
                    .Where(group => !tableGraph.PathContainsUnscalableJoin(casesTable, group.Key))
                    .OrderBy(group =>
                    {
                        var originals = new HashSet<Table> { group.Key, casesTable };
                        var optimized = optimizations.Any()
                            ? optimizations.Select(optimization => optimization.OptimizeTables(originals, originals).Count).Max()
                            : 0;

                        return originals.Count - optimized;
                    })
                    .Select(group => group.Value)
                    .FirstOrDefault();


                // If no other group qualifies, the case-table aggregates stay in their own group.
                if (firstOther != null)
                {
                    // The case-table group is removed before its aggregates are moved, so a later
                    // process with the same case table finds nothing and skips the merge.
                    groupedAggregates.Remove(casesTable);
                    firstOther.AddRange(typeAggregates);
                }
            }
        }

        // The number and order of groups follow the dictionary after any merges; each group
        // becomes one aggregation pass for the caller.
        return groupedAggregates.Select(pair => pair.Value).ToList();
    }

    public static ISubQuery GenerateBaseSubQueryWithFilters(AppModel appModel, FilteredRequest request, bool isProcessGraph, bool isConformance)
    {
        // Validation runs first, so the cropping and output-table lookups below only see a request
        // that has passed its checks.
        request.ValidateRequest();
        // Get these things here, as cropping filters can be intersected!
        var cropping = request.ProcessCropping();
        // Output tables are taken as requested, without a minimal spanning tree; the tree is
        // computed later in GenerateBaseSubQueryWithFiltersForEventTable.
        var outputTables = request.GetOutputTables(CreateMinimalSpanningTree.No);
        var context = new FilterCroppingReplaceContext(appModel.TableGraph,
            appModel.IngestionVersion);
        // Each filter set is handled on its own, so the result has exactly one filter list per
        // incoming set, with its cropping filters replaced in terms of the output tables.
        var cropped = request.Filters.Filters.Select(filterSet =>
                ProcessCroppingFilter.ReplaceCroppingFilters([..filterSet.ToArray()], context, outputTables))
            .ToList();
        return GenerateUnionSubQuery(appModel, outputTables, cropped, cropping, isProcessGraph, isConformance);
    }

    public static ISubQuery GenerateUnionSubQuery(AppModel appModel, ISet<Table> outputTables,
        IList<IReadOnlyCollection<Filter>> filters, ProcessCroppingFilter cropping, bool isProcessGraph, bool isConformance)
    {
        // The context carries the app model parts, the cropping and the filters that the field
        // sources and filter builder read later.
        var fieldSourceContext = new FieldSourceContext(appModel, appModel.TableGraph,
            appModel.Processes, appModel.Optimizations,
            appModel.IngestionVersion, cropping,
            appModel.CombinedRuleFilters, appModel.ProcessTablesFactory,
            filters, isProcessGraph, isConformance);
        return GenerateBaseSubQueryWithFiltersForEventTable(
            outputTables,
            filters,
            fieldSourceContext, 
            isProcessGraph,
            isConformance);
    }

    /// <summary>
    /// Wrap a processeventtable query to apply filters
    ///
    /// (Potential) columns are aliased and wrapped in functions
    /// </summary>
    public static ISubQuery GenerateBaseSubQueryWithFiltersForEventTable(ISet<Table> tables,
        IList<IReadOnlyCollection<Filter>> filters, FieldSourceContext context, bool isProcessGraph,
        bool isConformance)
    {
        // Fails with a bad request before any query is built if joining the requested tables would
        // explode row counts.
        context.TableGraph.VerifyNoUnscalableJoin(tables,
            new BadRequestException(ErrorMessageKeys.GroupByCausesExplodingJoin));

        // Plain columns may come from any reachable table; of the optimizations, only materialized
        // joins are given to this source.
        var columnFieldSourceSubQuery = new ColumnFieldSourceSubQuery(tables, AllowedTables.AllReachableTables,
            context.TableGraph, context.Optimizations.OfType<OptimizationMaterializedJoin>());
        // Calculated fields are resolved on top of the plain column source, so they can refer to
        // ordinary columns.
        var calculatedFieldSourceSubQuery = new CalculatedFieldSourceSubQuery(columnFieldSourceSubQuery, context);
        // Filters are applied over the minimal spanning tree of the requested tables, with the
        // app's combined rule filters.
        return FilterQueryBuilder.GenerateFilterSubQuery(context.TableGraph.TablesMinimalSpanningTree(tables), filters, context.CombinedRuleFilters, context, calculatedFieldSourceSubQuery, isProcessGraph, isConformance);
    }

    public static ISubQuery GenerateBinningSubQuery(ISubQuery inputs, MetricDataRequest request, string uniqueId)
    {
        // Without binning the input is returned unchanged and no bin column exists.
        if (request.Binning == null)
        {
            return inputs;
        }

        var dataColumns = new List<ColumnExpression>();

        // Create a column for the bin number, for each value in the Bins list
        var uniqueBinColumnName = new EphemeralField(QueryConstants.BinColumnName, request.Binning.Field.DataKind);
        var uniqueBinColumnId = new ColumnAlias(uniqueBinColumnName.Id.Value);

        // A single bin puts every row in bin 0 without comparing any value.
        if (request.Binning.NumberOfBins == 1)
        {
            dataColumns.Add(
                new ColumnExpression(new ParameterValue(0, new DataTypeNumeric()), uniqueBinColumnId));
        }
        else
        {
            var (field, bins, extraBins) = request.Binning;
            var valueToCompareWith = inputs.MakeAvailable(field);

            IComparable? previous = null;

            var conditionAndValues = new List<ConditionAndValue>();
            
            var binNo = 0;
            
            // Each boundary adds a "value < boundary" branch that returns its index, and CASE WHEN
            // takes the first match. For bins [10, 20], a value of 5 gives 0, 15 gives 1, and 25
            // falls through to the else value 2.
            foreach (var (comparable, nodeDataType) in bins)
            {
                // Boundaries must strictly increase; an equal or smaller one is rejected, and the
                // error reports its index.
                if (previous is not null && comparable.CompareTo(previous) <= 0)
                {
                    throw new BadRequestException(ErrorMessageKeys.BinsNotSorted, new Dictionary<string, string>
                    {
                        { "binNo", binNo.ToString()}
                    });
                }
                conditionAndValues.Add(new ConditionAndValue(
                    new BooleanOperatorLess(valueToCompareWith, new ParameterValue(comparable, nodeDataType)),
                    new ConstantInteger(binNo))
                );
                previous = comparable;
                binNo++;
            }
            
            var nAndOneBins = bins.Count;
            if (extraBins.HasFlag(ExtraBins.Null))
            {
                // The pre-increment gives nulls bins.Count + 1, which skips the overflow bin. With
                // bins [10, 20], nulls get 3 while values of 20 or more get 2. A NULL value fails
                // every "<" comparison in SQL, so it reaches this branch.
                conditionAndValues.Add(new ConditionAndValue(new IsNullOperator(valueToCompareWith), new ConstantInteger(++nAndOneBins)));
            }
    
            // Values at or above the last boundary get bins.Count, and so do nulls when no null
            // bin was requested.
            var theBinExpression = new ColumnExpression(new CaseWhen(conditionAndValues, new ConstantInteger(bins.Count)), uniqueBinColumnId);
                
            dataColumns.Add(theBinExpression);
        }
            


        // The uniqueId keeps this subquery's name distinct from other binning layers.
        var tr = new SubQuery("Binning:" + uniqueId, inputs, new SelectClause(null, dataColumns, null, null, null));
        return tr;
    }


    /// <summary>
    /// Build the result query from the provided limits and optional metric.
    /// </summary>
    public static ISubQuery BuildResultQuery(ISubQuery subQuery, DataRequestBase request,
        int? limit, IList<QueryService.PaginationInfo>? paginationInfo, IEnumerable<IField> selectedFieldList)
    {
        var sortColumns = BuildSortColumns(subQuery, request, selectedFieldList);

        // The pagination filter is only built when a cursor is given; otherwise the query has no
        // WHERE clause.
        var whereClause = paginationInfo != null ? BuildPaginationExpression(subQuery, paginationInfo) : null;

        // ORDER BY and LIMIT are left out entirely when there are no sort columns or no limit.
        return new SubQuery("Result", subQuery, new SelectClause(null, null, null, whereClause, null, null,
            sortColumns.Count > 0 ? new OrderBy(sortColumns) : null, limit != null ? new Limit(new ConstantInteger(limit.Value), null) : null));
    }

    /// <summary>
    /// The carets are doubled before '%' is prefixed; the reverse order would double the caret just
    /// added. For example, "a%^" becomes "a%^^" and then "a^%^^".
    /// </summary>
    public static string EscapeSearchTerm(string searchTerm) =>
        // Postgres escapes % and _ using '\', so we use '^' instead (see TextSearchFilter).
        searchTerm.Replace("^", "^^", StringComparison.Ordinal).Replace("%", "^%", StringComparison.Ordinal);

    public static ISubQuery GenerateAggregationSubQuery(ISubQuery input, MetricDataRequest request,
        IReadOnlyCollection<AggregateField> aggregateColumns, AppModel appModel, string uniqueId)
    {
        EphemeralField? maybeUniqueBinColumnName = null;

        if (request.Binning != null)
        {
            // The bin field's name and data kind match the column made by GenerateBinningSubQuery,
            // so the aggregation can group on it.
            maybeUniqueBinColumnName = new EphemeralField(QueryConstants.BinColumnName, request.Binning.Field.DataKind, request.Binning.Field.Table);
        }
        
        // The list is copied so that adding the bin field does not change request.GroupBy.
        var groupingFieldsForAggregations = request.GroupBy.ToList();
        
        if (maybeUniqueBinColumnName != null)
        {
            groupingFieldsForAggregations.Add(maybeUniqueBinColumnName);
        }
        
        // Deduplication happens before grouping, so aggregates that are not duplication-invariant
        // are not inflated by one-to-many joins to the group-by tables.
        input = WrapInMetricDeduplicationSubQuery(input, aggregateColumns, groupingFieldsForAggregations, appModel.TableGraph);

        // This layer resolves expressions for the aggregates; meeting an aggregate inside an
        // aggregate throws.
        var correctingAggregateTable = new ExpressionResolverSubQuery("Aggregation:" + uniqueId + ":ResolvedExpressions", input,
            aggregate =>
            {
                throw new NotImplementedException("Nesting aggregates not supported");
            });

        //
        //  Hard code the statement "SELECT colA, avg(colB) FROM ... GROUP BY colA" using below sub query alias input references
        //
        // aggregateInput:      (SELECT ... FROM ...)
        // aggregateInput:         Group By   colA
        // aggregateInput:       SELECT Distinct colA ,avg(aggregateInput.colB)  ===> we need to reference aggregateInput.colB which does not exist in columnFieldSourceSubQuery
        //
        var aggregateGroupExpressions = new List<IExpression>();
        // The bin column is the first grouping expression, ahead of the request's own group-by
        // fields.
        if (maybeUniqueBinColumnName != null)
        {
            var uniqueBinColumnRef = correctingAggregateTable.MakeAvailable(maybeUniqueBinColumnName);
            aggregateGroupExpressions.Add(uniqueBinColumnRef);
        }

        foreach (var f in request.GroupBy)
        {
            // Must first get all other columns to ensure all referenced columns in aggregates are also added
            var field = correctingAggregateTable.MakeAvailable(f);
            aggregateGroupExpressions.Add(field);
        }

        // Without grouping expressions there is no GROUP BY clause, so in SQL the aggregates
        // collapse the whole input into one row.
        var aggregateTable = new SubQuery("Aggregation:" + uniqueId, correctingAggregateTable, new SelectClause(null, null, null, null,
            aggregateGroupExpressions.Count > 0 ? new GroupBy(aggregateGroupExpressions) : null));

        // Each aggregate is built against the resolving layer below and exposed on the aggregation
        // layer under its column name.
        foreach (var (col, aggF) in aggregateColumns)
        {
            var field = aggF.BuildAggregateExpression(appModel, request, correctingAggregateTable);

            aggregateTable.MakeAvailable(col, field);
        }

        return aggregateTable;
    }

    /// <summary>
    /// Get all tables in all aggregate columns and all tables used in the group by expressions
    /// </summary>
    public static HashSet<Table> NeedsMetricDeduplicationForTables(
        IReadOnlyCollection<AggregateField> aggregateColumns,
        IReadOnlyList<IField> groupByFields,
        TableGraph graph)
    {
        // Without group-by fields nothing is joined for grouping, so no table needs deduplication.
        if (groupByFields.Count == 0)
        {
            return [];
        }
        
        // Only aggregates that are not duplication-invariant count; the others give the same
        // result on repeated rows.
        var aggregateTables = new HashSet<Table>(aggregateColumns
            .Where(a => !a.Aggregate.IsDuplicationInvariant())
            .SelectMany(ac => ac.Aggregate.ListUsedFields().Select(instance => instance.Item2.Table))
        );
        
        var groupByTables = new HashSet<Table>(groupByFields.Select(gbf => gbf.Table));
        // A table is kept if its path to any group-by table crosses a one-to-many relation,
        // because that join can repeat its rows once per related row.
        var aggregateTablesInGroupBy = new HashSet<Table>(aggregateTables.Where(aggregateTable =>
            groupByTables.Any(groupByTable =>
                graph.GetPath(aggregateTable, groupByTable).Exists(pe => pe.Relation.Type == RelationshipType.OneToMany))));
            
        return aggregateTablesInGroupBy;
    }
    
    /// <summary>
    /// NullIf turns a zero divisor into NULL, so the division yields NULL instead of failing; for
    /// example, 5 / 0 gives NULL.
    /// </summary>
    public static IExpression SafeDivide(this IExpression a, IExpression b) => new Division(a, new NullIf(b, new ConstantInteger(0)));

    /// <summary>
    /// In SQL, "= NULL" is never true, so a null value is matched with IS NULL instead.
    /// </summary>
    public static IBooleanExpression NullableEqual(IExpression field, ParameterValue value) =>
        value.Constant != null
            ? new BooleanOperatorEqual(field, value)
            : new IsNullOperator(field);
    
    /// <summary>
    /// A boolean becomes 1 when true. When false it becomes 0; when the expression may be null, the
    /// false test is made explicitly, so NULL stays NULL instead of becoming 0. The result is then
    /// cast back to the boolean type.
    /// </summary>
    public static IExpression ToNonBooleanExpression(this ExpressionNode expression, IAstExpressionResolver resolver) =>
        expression.DataKind switch
        {
            DataKind.Boolean => new Cast(new IfNode(expression.ToAstBoolean(resolver), new ConstantInteger(1),
                expression.MayReturnNull() ? new IfNode(new Not(expression.ToAstBoolean(resolver)), new ConstantInteger(0), new ConstantNull()) : new ConstantInteger(0)), new DataTypeBoolean()),
            _ => expression.ToAstExpression(resolver)
        };

    /// <summary>
    /// TableWithFilter entries are skipped, and a field used by several filters appears only once.
    /// </summary>
    public static IList<IField> GetUsedFieldsInFilters(IList<IReadOnlyCollection<Filter>> filters) =>
        filters.SelectMany(list => list.Where(f => f is not TableWithFilter))
            .SelectMany(filter => 
                filter.GetFields())
            .Distinct()
            .ToList();

    private static ISubQuery WrapInMetricDeduplicationSubQuery(ISubQuery input,
        IReadOnlyCollection<AggregateField> aggregateColumns, List<IField> groupByFields, TableGraph graph)
    {
        // Returns the input unchanged when no table needs deduplication.
        var tablesWithNeedsToBeDeduplicated = NeedsMetricDeduplicationForTables(aggregateColumns, groupByFields, graph);
        
        if (tablesWithNeedsToBeDeduplicated.Count == 0)
        {
            return input;
        }
        
        // The grouping keys are the group-by fields plus the primary key of each table that needs
        // deduplication, so each of its rows is kept once per grouping combination.
        var groupByPrefixedFields = groupByFields.Union(tablesWithNeedsToBeDeduplicated.Select(t => t.PrimaryKey)).Distinct().ToList();
        return new AnyValueSubQuery(input, groupByPrefixedFields);
    }

    private static List<SortColumn> BuildSortColumns(ISubQuery subQuery,
        DataRequestBase request, IEnumerable<IField> selectedFieldList)
    {
        var sortColumns = new List<SortColumn>();

        // Null for requests that are not metric requests; stacking logic below only applies when
        // it is set.
        var metricRequest = request as MetricDataRequest;

        foreach (var sortExpression in request.Sort)
        {
            // The prefix is escaped the same way as in EscapeSearchTerm, gets a trailing '%'
            // wildcard, and uses '^' as the escape character.
            var fieldMatchPrefixExpression = sortExpression.MatchPrefix is { } prefix ? new { MatchExpression = new ParameterValue(prefix.Replace("^", "^^", StringComparison.Ordinal).Replace("%", "^%", StringComparison.Ordinal) + "%", new DataTypeText() ), Escape = new ParameterValue("^", new DataTypeText()) } : null;
            // A field sort must name a selected field. A metric sort uses the stack window
            // expression when stacks are requested, and otherwise the metric's own column, looked
            // up by its prefixed id. Any other request type fails on a metric sort.
            var fieldExpression = sortExpression.FieldOrAggregate.Match(field =>
                {
                    if (!selectedFieldList.Contains(field))
                    {
                        throw new BadRequestException(ErrorMessageKeys.SortFieldNotSelected, new Dictionary<string, string> { ["id"] = field.Id.Value });
                    }

                    return subQuery.MakeAvailable(field);
                },
                metricId => metricRequest?.Stacks switch
                {
                    not null => CreateStackAggregationSortExpression(subQuery, metricId, metricRequest.Metrics.cgm(metricId), metricRequest.GroupBy),
                    null => request switch
                    {
                        MetricDataRequest m => subQuery.MakeAvailable(new EphemeralField(Metric.IdPrefix + metricId, m.Metrics.cgm(metricId).Expression.DataKind)),
                        RcaDataRequest r => subQuery.MakeAvailable(new EphemeralField(Metric.IdPrefix + metricId, r.Metrics.cgm(metricId).Expression.DataKind)),
                        _ => throw new BadRequestException(ErrorMessageKeys.SortFieldNotSelected, new Dictionary<string, string> { ["id"] = metricId })
                    }
                });

            if (fieldMatchPrefixExpression is not null)
            {
                // User queries using 'match' should have the best matches considered first (and we want this to persist into subqueries).
                fieldExpression = new IfNode(new ContainsOperator(fieldExpression, fieldMatchPrefixExpression.MatchExpression, fieldMatchPrefixExpression.Escape), new ConstantInteger(1), new ConstantInteger(0));
            }

            // Sort nulls last ... _semantically_.
            sortColumns.Add(new SortColumn(new IfNode(new IsNullOperator(fieldExpression), new ConstantInteger(1), new ConstantInteger(0)), SortOrder.Ascending));
            // Each sort expression first adds an ascending "is null" key (0 for values, 1 for
            // nulls), so nulls come last in either direction, and then the value in the requested
            // direction.
            sortColumns.Add(new SortColumn(fieldExpression, sortExpression.Direction == SortDirection.Descending ? SortOrder.Descending : SortOrder.Ascending));
        }

        // Sorting for metric request stacking
        if (metricRequest is { Stacks: not null })
        {
            // With stacks, group-by fields not already in the sort come next, then the subtotal
            // and rest-stack flags ascending, and finally the ordering metric descending.
            sortColumns.AddRange(metricRequest.GroupBy.Except(request.Sort.Where(s => s.FieldOrAggregate.IsT0).Select(item => item.FieldOrAggregate.AsT0))
                .Select(field => new SortColumn(subQuery.MakeAvailable(field), SortOrder.Ascending)));
            sortColumns.Add(new SortColumn(subQuery.MakeAvailable(new EphemeralField(IField.IsSubTotal, DataKind.Boolean)), SortOrder.Ascending));
            sortColumns.Add(new SortColumn(subQuery.MakeAvailable(new EphemeralField(IField.IsRestStack, DataKind.Boolean)), SortOrder.Ascending));
            sortColumns.Add(new SortColumn(subQuery.MakeAvailable(new EphemeralField(Metric.IdPrefix + metricRequest.Stacks.OrderByMetric, metricRequest.Metrics.cgm(metricRequest.Stacks.OrderByMetric).Expression.DataKind)), SortOrder.Descending));
        }

        return sortColumns;
    }

    private static IExpression CreateStackAggregationSortExpression(ISubQuery input, string id, Metric metric, IReadOnlyList<IField> groupBy)
    {
        // Each row in a partition of group-by values gets the maximum of the metric over its
        // subtotal rows, so whole stacks sort by their subtotal.
        return new Over(new Max(new IfNode(new BooleanOperatorEqual(input.MakeAvailable(new EphemeralField(IField.IsSubTotal, DataKind.Boolean)), new ConstantInteger(1)), input.MakeAvailable(new EphemeralField(Metric.IdPrefix + id, metric.Expression.DataKind)), new ConstantNull())),
            new OverPartitionBy(groupBy.Select(x => input.MakeAvailable(x)).ToList()), null);
    }


    /// <summary>
    /// Builds a keyset condition from the cursor's sort columns [a, b, c]: (a after va) OR (a = va
    /// AND b after vb) OR (a = va AND b = vb AND c after vc). "After" means "&lt;" for descending
    /// and "&gt;" otherwise, or IS NULL, since nulls sort last.
    /// </summary>
    private static Where BuildPaginationExpression(ISubQuery subQuery,
        IList<QueryService.PaginationInfo> paginationInfo) =>
        new(new OrNode(paginationInfo.Select((_, index) => paginationInfo.Take(index + 1).ToList())
            .Select(sublist => new AndNode(sublist.Select((info, index) =>
            {
                var field = subQuery.MakeAvailable(info.Column);
                var paginationValue = new ParameterValue(info.Value, info.Column.DatabaseType.ToAst());
                // Earlier columns in each prefix must equal the cursor value, and NullableEqual
                // lets a null cursor value match nulls.
                if (index < sublist.Count - 1)
                {
                    return NullableEqual(field, paginationValue);
                }

                // No row sorts strictly after a null in the last column, because nulls come last,
                // so that branch is false.
                if (info.Value == null)
                {
                    return new ConstantFalse();
                }
                return new OrNode(
                        [ 
                            info.Direction == SortDirection.Descending ? new BooleanOperatorLess(field, paginationValue) : new BooleanOperatorGreater(field, paginationValue),  
                            new IsNullOperator(field)
                        ])
                    ;
            }).ToList())).ToList()));


    /// <summary>
    /// Looks up a metric by id and turns a missing id into a bad request naming that id, instead of
    /// a key-not-found error.
    /// </summary>
    internal static Metric cgm(this IReadOnlyDictionary<string, Metric> metrics, string metricId)
    {
        if (metrics.TryGetValue(metricId, out var tr))
        {
            return tr;
        }
        
        throw new BadRequestException(ErrorMessageKeys.SortFieldNotSelected, new Dictionary<string, string> { ["id"] = metricId });
    }
    }
