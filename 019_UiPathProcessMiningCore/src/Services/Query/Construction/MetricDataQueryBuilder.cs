/*
 * Builds the select tree that computes a metric data request. Build validates the request and
 * computes the metrics with stacks removed. If stacks are requested, it unions those totals with
 * per-stack results, then wraps everything in a ResultMetrics subquery that exposes the bin,
 * group-by, stack flag and metric columns. GenerateCalculateMetricQuery pulls every Aggregate node
 * out of the metric expressions, optimizes them and groups them into subqueries. Each subquery
 * filters, bins, joins stack ranks and aggregates. The subqueries are joined, and the original
 * expressions are then rewritten over the aggregate columns. The stack-rank callback is invoked
 * only when the request still carries Stacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class MetricDataQueryBuilder : IDataQueryBuilder
{
    /// <summary>
    /// Returns a subquery exposing one column per metric, named Metric.IdPrefix plus the metric
    /// key. The uniqueId suffix keeps subquery names distinct when this is called more than once in
    /// the same statement.
    /// </summary>
    public static ISubQuery GenerateCalculateMetricQuery(
        AppModel appModel,
        MetricDataRequest metricRequest,
        Func<ISubQuery> stackRowNumSubQueryCb,
        string uniqueId)
    {
        // Each aggregate gets a column id of the form Aggregate:{metric key}:{index}, where the
        // index counts only within one metric's expression. For example, metric m with
        // sum(a)/count(b) yields Aggregate:m:0 and Aggregate:m:1.
        var aggregatesRequested = metricRequest.Metrics
            .SelectMany(kv => kv.Value.Expression
                .ListExpressionNodes()
                .OfType<Aggregate>()
                .Select((aggregate, index) => new AggregateField(
                    new EphemeralField($"Aggregate:{kv.Key}:{index}", aggregate.Expression.DataKind),
                    aggregate)))
            .ToList();

        // Keeps each column id but folds the aggregate through every count-distinct optimization
        // in turn. The unoptimized list is still needed later, because the resolver matches
        // against the nodes found in the original expressions.
        var optimizedAggregatesRequested = aggregatesRequested
            .Select(a => new AggregateField(
                a.Field,
                appModel.Optimizations.OfType<OptimizationReplaceCountDistinctPrimaryKeyToForeignKey>().Aggregate(
                    a.Aggregate, (m, oh) => oh.OptimizeAggregate(appModel, m, metricRequest))))
            .ToList();

        var aggregatesBySubquery =
            DataQueryBuilderUtils.GroupAggregates(appModel.TableGraph, optimizedAggregatesRequested, appModel.Processes,
                appModel.Optimizations);

        // Each group becomes its own subquery: a copy of the request whose Metrics are exactly
        // that group's aggregates, keyed by their column ids. The group index serves as that
        // subquery's uniqueId.
        var aggregateQueries = aggregatesBySubquery
            .Select((aggregates, index) => GenerateSubQueries(
                appModel, metricRequest with
                {
                    Metrics = aggregates
                        .ToDictionary(a => a.Field.Id!.Value, a => new Metric(a.Aggregate))
                }, aggregates, $"{index}", stackRowNumSubQueryCb))
            .ToList();

        // A single group needs no merge. Otherwise the groups are joined on the bin column, when
        // binning is set, plus every group-by field, so all aggregates line up per row.
        var maybeJoinedAggregateQuery = aggregateQueries.Count == 1
            ? aggregateQueries.Single()
            : new JoinSubQuery(
                $"MergeAggregates{uniqueId}", aggregateQueries,
                metricRequest.Binning is null
                    ? []
                    : [new EphemeralField(QueryConstants.BinColumnName, metricRequest.Binning.Field.DataKind)],
                metricRequest.GroupBy);

        // CalcAggregates wraps the possibly joined source, so the resolver reads plain columns
        // from one subquery.
        var aggregateSubQuery = new SubQuery($"CalcAggregates{uniqueId}", maybeJoinedAggregateQuery, new());
        // Maps each Aggregate node met while resolving a metric expression to its aggregate
        // column. Single requires exactly one requested aggregate equal to that node and throws
        // otherwise.
        var expressionResolver = new ExpressionResolverSubQuery(
            $"ResolvedExpressions{uniqueId}", aggregateSubQuery,
            aggregate => aggregatesRequested.Single(ac => ac.Aggregate == aggregate).Field);
        var metricSubQuery = new SubQuery($"CalcMetrics{uniqueId}", expressionResolver, new());

        foreach (var (key, metric) in metricRequest.Metrics)
        {
            var metricField = new EphemeralField(Metric.IdPrefix + key, metric.Expression.DataKind);
            // Replaces the metric's aggregates with column references through the resolver,
            // leaving the surrounding arithmetic intact.
            var value = metric.Expression.ToNonBooleanExpression(expressionResolver);
            metricSubQuery.MakeAvailable(metricField, value);
        }

        return metricSubQuery;
    }

    public SelectClause Build(AppModel appModel, int? limit,
        IList<QueryService.PaginationInfo> paginationInfo,
        DataRequestBase request)
    {
        // Validation runs before the cast, so a malformed request fails with its validation error
        // first.
        request.ValidateRequest();

        var metricRequest = (MetricDataRequest) request;

        // Stacks is cleared so this pass computes totals over GroupBy only. These become the
        // subtotal rows of the stack union, so the rank callback must never be reached here.
        var baseMetricQuery = GenerateCalculateMetricQuery(appModel, metricRequest with {Stacks = null}, () =>
        {
            throw new InvalidOperationException("No stack-row should be generated");
        }, "Metric");

        // Returns the base query unchanged when no stacks are requested.
        baseMetricQuery = UnionCalculateStackMetricQuery(baseMetricQuery, appModel, metricRequest);

        var resultQuery = new SubQuery(
            "ResultMetrics",
            DataQueryBuilderUtils.BuildResultQuery(baseMetricQuery, metricRequest, limit, paginationInfo, metricRequest.GroupBy),
            new SelectClause()
        );

        // Only columns made available here appear in the final select: the bin first, then
        // group-by fields, stack columns and metrics.
        if (metricRequest.Binning != null)
        {
            resultQuery.MakeAvailable(new EphemeralField(QueryConstants.BinColumnName,
                metricRequest.Binning.Field.DataKind));
        }

        foreach (var field in metricRequest.GroupBy)
        {
            resultQuery.MakeAvailable(field);
        }

        if (metricRequest.Stacks != null)
        {
            resultQuery.MakeAvailable(
                new EphemeralField(IField.StackField, metricRequest.Stacks.Field.DataKind));
            resultQuery.MakeAvailable(new EphemeralField(
                IField.IsRestStack,
                DataKind.Boolean));
            resultQuery.MakeAvailable(new EphemeralField(
                IField.IsSubTotal,
                DataKind.Boolean));            
        }

        foreach (var (key, metric) in metricRequest.Metrics)
        {
            resultQuery.MakeAvailable(new EphemeralField(Metric.IdPrefix + key, metric.Expression.DataKind));
        }

        var ast = resultQuery.BuildSelectClause();
        return ast;
    }

    /// <summary>
    /// Ranks each stack value within its group by the stack's ordering metric, highest first. For
    /// example, stack values A=10, B=30 and C=20 in one group get row numbers 3, 1 and 2.
    /// </summary>
    private static ISubQuery GenerateStackRownumSubquery(AppModel appModel, MetricDataRequest request)
    {
        if (request.Stacks is null) throw new InvalidOperationException();

        // Union drops the stack field if it is already a group-by field, so it is not grouped
        // twice.
        var groupBys = request.GroupBy.Union([request.Stacks.Field]);

        // Only the ordering metric is computed here. Stacks is cleared so this inner pass does not
        // recurse into ranking.
        var stackRequestMetricRequest = request with {
            GroupBy = groupBys.ToList(),
            Metrics = request.Metrics
                .Where(m => m.Key == request.Stacks.OrderByMetric)
                .ToDictionary(m => m.Key, m => m.Value),
            Stacks = null
        };
        var stackMetricQuery = GenerateCalculateMetricQuery(appModel, stackRequestMetricRequest, () =>
        {
            throw new InvalidOperationException("No stack-row should be generated");
        }, ":StackRownum");
        // The distinct group-by yields one row per group and stack value, each carrying its
        // ordering metric.
        var stackOrderQuery = new SubQuery(
            "StackRowNum",
            stackMetricQuery, new SelectClause(
                None.Instance.ToDistinctNode(),
                groupBy: new GroupBy(
                    groupBys.Select(f => (IExpression)stackMetricQuery.MakeAvailable(f)).ToList()
                )
            )
        );
        // ROW_NUMBER is partitioned by the outer group-by fields only, so ranking restarts for
        // every group while all stack values of that group compete.
        stackOrderQuery.MakeAvailable(
            new EphemeralField(IField.StackRowNum, DataKind.Numeric, null),
            new Over(
                new RowNumber().ToIExpression(),
                new OverPartitionBy(request.GroupBy.Select(x => stackMetricQuery.MakeAvailable(x)).ToList()),
                new OrderBy([
                    new SortColumn(
                        stackMetricQuery.MakeAvailable(new EphemeralField(
                            Metric.IdPrefix + request.Stacks.OrderByMetric,
                            stackRequestMetricRequest.Metrics[request.Stacks.OrderByMetric].Expression.DataKind)).Any(),
                        SortOrder.Descending)
                ]).ToIOrderByNode()
            ));

        return stackOrderQuery;
    }

    /// <summary>
    /// The steps run in a fixed order: filters, the optional null record, binning, the stack-rank
    /// join, then aggregation. Binning and the rank join must precede aggregation, which groups by
    /// their columns.
    /// </summary>
    private static ISubQuery GenerateSubQueries(AppModel appModel, MetricDataRequest request,
        IReadOnlyCollection<AggregateField> aggregateColumns, string uniqueId, Func<ISubQuery> stackRownumSubqueryCb)
    {
        var subQuery = DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(appModel, request, request.IsProcessGraph,
            request.IsConformance);

        // The null record is attached for the first output table, whose primary key decides the
        // join condition.
        if (request.NonMatchingNullRecord == NonMatchingNullRecord.Show)
            subQuery = AddNonMatchingNullRecord(subQuery, request.GetOutputTables(CreateMinimalSpanningTree.No).First());

        subQuery = DataQueryBuilderUtils.GenerateBinningSubQuery(subQuery, request, uniqueId);
        subQuery = JoinStackRownumSubquery(subQuery, request, uniqueId, stackRownumSubqueryCb);
        subQuery = DataQueryBuilderUtils.GenerateAggregationSubQuery(subQuery, request, aggregateColumns, appModel,
            uniqueId);
        return subQuery;
    }

    // Stacks returns two different things at the same time:
    //  - the stacks slices by filtering records with rownum < MaxCount, otherwise NULL
    //  - the rest slice by filtering records with rownum >= MaxCount
    // In the latter case we go one level further and make a metric computation of the complement set.
    private static ISubQuery UnionCalculateStackMetricQuery(ISubQuery input, AppModel appModel, MetricDataRequest request)
    {
        var stacks = request.Stacks;
        if (stacks == null) return input;

        // The ordering metric must be one of the requested metrics, since its computed value
        // drives the ranking.
        if (!request.Metrics.ContainsKey(stacks.OrderByMetric))
            throw new BadRequestException(ErrorMessageKeys.MetricNotFound, ("metricId", stacks.OrderByMetric));

        // MaxCount is accepted only in the inclusive range 1 to 10.
        if (stacks.MaxCount < 1 || stacks.MaxCount > 10)
            throw new BadRequestException(ErrorMessageKeys.StacksMaxCountUnsupported,
                ("maxCount", $"{stacks.MaxCount}"), ("allowed", "1..10"));

        // Adds the stack value and rest flag to the grouping, so aggregates are computed per
        // group, per named stack and for one rest bucket. JoinStackRownumSubquery produces both
        // columns.
        var stackRequestMetricRequest = request with {
            GroupBy = request.GroupBy
                .Union([
                    new EphemeralField(IField.StackField, request.Stacks.Field.DataKind, stacks.Field.Table),
                    new EphemeralField(IField.IsRestStack, DataKind.Boolean, stacks.Field.Table)
                ])
                .ToList()
        };
        // The callback receives the original request, Stacks included, so the rank subquery is
        // built only along this path.
        var stackMetricQuery = new SubQuery("stack", GenerateCalculateMetricQuery(appModel, stackRequestMetricRequest,
            () => GenerateStackRownumSubquery(appModel, request), "StackMetrics"),
            new SelectClause());
        // Per-stack rows are marked with IsSubTotal 0.
        stackMetricQuery.MakeAvailable(new EphemeralField(IField.IsSubTotal, DataKind.Boolean),
            new ConstantInteger(0));

        // The stackless totals become subtotal rows: IsSubTotal 1, a NULL stack value and
        // IsRestStack 0, so both union branches expose the same columns.
        var noStackMetricQuery = new SubQuery("nostack", input, new SelectClause());
        noStackMetricQuery.MakeAvailable(new EphemeralField(IField.IsSubTotal, DataKind.Boolean),
            new ConstantInteger(1));
        noStackMetricQuery.MakeAvailable(new EphemeralField(IField.StackField, request.Stacks.Field.DataKind),
            new ConstantNull());
        noStackMetricQuery.MakeAvailable(new EphemeralField(IField.IsRestStack, DataKind.Boolean),
            new ConstantInteger(0));

        return new UnionAllSubQuery("stack", [
            new UnionSourceEntry(noStackMetricQuery),
            new UnionSourceEntry(stackMetricQuery)
        ]);
    }

    private static ISubQuery JoinStackRownumSubquery(ISubQuery input, MetricDataRequest request, string uniqueId,
        Func<ISubQuery> stackRownumSubqueryCb)
    {
        var stacks = request.Stacks;
        if (stacks == null) return input;

        // The rank subquery is built lazily through the callback, only once Stacks is known to be
        // present.
        var stackRownumSubquery = stackRownumSubqueryCb();

        // Each predicate treats two NULLs as equal, so rows whose group or stack value is NULL
        // still pair with their rank row instead of being dropped or duplicated by the left outer
        // join.
        var joinPredicates = request.GroupBy
            .Where(f => f.Id != new EphemeralField(IField.StackField, stacks.Field.DataKind).Id &&
                        f.Id != new EphemeralField(IField.IsRestStack, DataKind.Boolean).Id)
            .Union([stacks.Field])
            .Select(f => (OrNode)new OrNode([
                new BooleanOperatorEqual(stackRownumSubquery.MakeAvailable(f), input.MakeAvailable(f)),
                new AndNode([
                    new IsNullOperator(stackRownumSubquery.MakeAvailable(f)),
                    new IsNullOperator(input.MakeAvailable(f))
                ])
            ]))
            .ToList();

        // A left outer join keeps every input row even when it finds no rank row.
        var joinSubquery = new SubQuery("StacksJoin" + uniqueId, input, new SelectClause(
                from: new From(new TableSourceJoin(
                    SubQuery.TableSourcePlaceholder,
                    stackRownumSubquery.Build(),
                    JoinType.LeftOuter,
                    new AndNode(joinPredicates)))
            )
        );
        var stackRowNum = stackRownumSubquery.Lookup(new EphemeralField(IField.StackRowNum, DataKind.Numeric));
        // A row is rest when its rank is at least MaxCount. With MaxCount 3, ranks 1 and 2 keep
        // their stack value, and rank 3 onward is folded into the rest bucket.
        var predicate = new BooleanOperatorGreaterEqual(stackRowNum,
            new ConstantInteger(stacks.MaxCount));
        // Rest rows get a NULL stack value, so the later grouping merges all of them into one
        // bucket.
        joinSubquery.MakeAvailable(new EphemeralField(IField.StackField, request.Stacks.Field.DataKind),
            new IfNode(predicate, new ConstantNull(), input.MakeAvailable(stacks.Field)));
        // IsRestStack is 1 for rest rows and 0 otherwise, which tells the merged rest bucket apart
        // from rows whose stack value is NULL.
        joinSubquery.MakeAvailable(new EphemeralField(IField.IsRestStack, DataKind.Boolean),
            new IfNode(predicate, new ConstantInteger(1), new ConstantInteger(0)));
        return joinSubquery;
    }

    /// <summary>
    /// Wraps the input in a full outer join against a one-row inline table, so the result holds
    /// one extra row with every input column NULL, whatever the input contains, including when it
    /// is empty.
    /// </summary>
    private static ISubQuery AddNonMatchingNullRecord(ISubQuery input, Table table)
    {        
        // The inline table has one column, __dummy, holding SpecialPrimaryKeyValues.DummyNullRow.
        // Both join conditions below can never be true, because one is a constant false and the
        // other ANDs in 0 = 1. The full outer join therefore keeps every input row unmatched and
        // adds the dummy row with NULL input columns.
        var dummySource = new CteAlias("SingleDummyRecord");
        const string nonMatchingNullRecordSqName = "ShowNonMatchingNullRecord";

        return new SubQuery(
            nonMatchingNullRecordSqName,
            input,
            new SelectClause(
                from: new From(
                    new TableSourceJoin(
                        SubQuery.TableSourcePlaceholder,
                        new InlineCommonTableExpression(
                            dummySource,
                            new SelectClause(
                                columns: new ColumnExpression[]
                                {
                                    new(SpecialPrimaryKeyValues.DummyNullRow,
                                        new ColumnAlias("__dummy")),
                                }
                            )
                        ),
                        JoinType.FullOuter,
                        (
                            // In case the Primary Key is an ID then the there is a risk to mess up the results as a Primary Key is usually the row number
                            // Therefore we need to match with `AND 0 = 1` to avoid matches to other records.
                            table.PrimaryKey != null && table.PrimaryKey.DatabaseType == ColumnDataType.Number
                                ? new AndNode([
                                    new BooleanOperatorEqual(
                                        new CteColumnReference(dummySource, "__dummy"),
                                        input.MakeAvailable(table.PrimaryKey)),
                                    // To be sure that nothing is returned
                                    new BooleanOperatorEqual(
                                        new ConstantInteger(0),
                                        new ConstantInteger(1))
                                ])
                                : new ConstantFalse()
                        )
                    )
                ) // From
            )
        );
    }
}
