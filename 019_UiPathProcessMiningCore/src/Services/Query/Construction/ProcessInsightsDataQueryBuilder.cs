/*
 * Builds the query tree for a process-insights request, with one row per deviation or inefficiency
 * label and type for each requested metric. Each row compares the metric within that label's cases
 * against the same metric over all filtered cases, and rows are ranked by an impact score. Build
 * resolves the process and adds a case-count aggregate. It asks GetProcessInsightQuery for one
 * grouped query per category whose fields exist, and unites the two when both do. A second,
 * ungrouped metric query supplies the baseline; both sides are unpivoted to one row per metric and
 * joined on metric id. CreateImpactScoreExpression then yields a 0–100 score that orders the final
 * output.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Stateless builder: every member is static except Build, so one instance can serve any number of
/// requests.
/// </summary>
public class ProcessInsightsDataQueryBuilder : IDataQueryBuilder
{
    /// <summary>
    /// Column names of the result set, shared by the per-category queries, the unpivot steps, the
    /// join and the final sort, so renaming one changes every stage that refers to it.
    /// </summary>
    public static ColumnName FilterFieldOutputFieldName { get; } = new("FILTER_FIELD");
    public static ColumnName CategoryOutputFieldName { get; } = new("CATEGORY");
    public static ColumnName TypeOutputFieldName { get; } = new("TYPE");
    public static ColumnName LabelKeyOutputFieldName { get; } = new("LABEL_KEY");
    public static ColumnName ParentNodeIdOutputFieldName { get; } = new("PARENT_NODE_ID");
    public static ColumnName AffectedCasesOutputFieldName { get; } = new("AFFECTED_CASES");
    public static ColumnName TotalCasesOutputFieldName { get; } = new("TOTAL_CASES");
    public static ColumnName MetricIdOutputFieldName { get; } = new("METRIC_ID");
    public static ColumnName MetricValueOutputFieldName { get; } = new("METRIC_VALUE");
    public static ColumnName MetricBaselineValueOutputFieldName { get; } = new("METRIC_BASELINE_VALUE");
    public static ColumnName ImpactScoreOutputFieldName { get; } = new("IMPACT_SCORE");

    /// <summary>
    /// Aggregate columns produced by the metric query builder are named with Metric.IdPrefix plus
    /// the metric id, so this and the string overload must agree with how those columns are
    /// aliased.
    /// </summary>
    public static string GetMetricFieldName(ProcessInsightsMetric metric) =>
        Metric.IdPrefix + ProcessInsightsDataRequest.GetMetricName(metric);

    public static string GetMetricFieldName(string metric) => Metric.IdPrefix + metric;

    /// <summary>
    /// Grouped field columns are named with IField.IdPrefix plus the field id;
    /// GetProcessInsightQuery uses this to read the label and type columns back out of the grouped
    /// subquery.
    /// </summary>
    public static string GetFieldName(IField field) => IField.IdPrefix + field.Id.Value;

    /// <summary>
    /// Order of the result columns; the empty-result branch in Build emits them in exactly this
    /// order, so it keeps the same shape as the full query.
    /// </summary>
    public static List<ColumnName> OutputColumns { get; } =
    [
        FilterFieldOutputFieldName,
        CategoryOutputFieldName,
        TypeOutputFieldName,
        LabelKeyOutputFieldName,
        ParentNodeIdOutputFieldName,
        AffectedCasesOutputFieldName,
        TotalCasesOutputFieldName,
        MetricIdOutputFieldName,
        MetricValueOutputFieldName,
        MetricBaselineValueOutputFieldName,
        ImpactScoreOutputFieldName,
    ];

    /// <summary>
    /// The request must be a ProcessInsightsDataRequest, since the cast throws InvalidCastException
    /// otherwise. The limit becomes a LIMIT on the final sorted rows.
    /// </summary>
    public SelectClause Build(
        AppModel appModel,
        int? limit,
        IList<QueryService.PaginationInfo> paginationInfo,
        DataRequestBase request)
    {
        var processInsightsRequest = (ProcessInsightsDataRequest)request;
        var process = appModel.Resolver.GetProcess(processInsightsRequest.ProcessId);
        // VariationDeviations is dereferenced directly while Inefficiencies is null-checked, so
        // only the inefficiency category can be absent as a whole; either category is skipped when
        // its label or type field is null.
        var deviationField = process.VariationDeviations.Deviation;
        var deviationTypeField = process.VariationDeviations.DeviationType;
        var inefficiencyField = process.Inefficiencies?.Inefficiency;
        var inefficiencyTypeField = process.Inefficiencies?.Type;
        // The case id is required because affected and total case counts are derived from it;
        // without it the request fails with ProcessAppModelFieldNotFoundException.
        var caseIdField = process.Cases.CaseId ?? throw new ProcessAppModelFieldNotFoundException(
            new Dictionary<string, string> { ["id"] = "CaseId" });
        // Extra aggregate counting case ids, computed on both sides: per label it gives affected
        // cases, over the whole filtered set it gives total cases.
        var caseCountMetricDto = new ExpressionMetricDto
        {
            Id = ProcessInsightsDataRequest.GetMetricName(ProcessInsightsMetric.CaseCount),
            Expression = new CountAggregateDto
            {
                Argument = new FieldReferenceDto
                {
                    Reference = caseIdField.Id
                }
            }
        };
        // Only the caller's metrics are unpivoted; the case-count column is deliberately left out
        // so it stays as an ordinary column on every unpivoted row and can feed AFFECTED_CASES and
        // TOTAL_CASES.
        var dataMetrics = processInsightsRequest
            .Metrics
            .Select(m => new ColumnName(GetMetricFieldName(m.Id)))
            .ToList();
        // Caller's metrics followed by the case count; this list drives both the per-category
        // aggregates and the baseline, so both sides expose the same metric columns.
        var processInsightsAggregates = processInsightsRequest.Metrics.ToList()
            .Append(caseCountMetricDto)
            .ToList();
        var processInsightsSelectClauses = new List<SelectClause>();
        // Deviations are grouped by the deviation label and its type, producing one row per
        // distinct pair within the filtered cases.
        if (deviationField != null && deviationTypeField != null)
        {
            processInsightsSelectClauses.Add(GetProcessInsightQuery(
                ProcessInsightsCategory.Deviation,
                appModel,
                processInsightsAggregates,
                processInsightsRequest.Filters,
                deviationField,
                deviationTypeField));
        }

        if (inefficiencyField != null && inefficiencyTypeField != null)
        {
            processInsightsSelectClauses.Add(GetProcessInsightQuery(
                ProcessInsightsCategory.Inefficiency,
                appModel,
                processInsightsAggregates,
                processInsightsRequest.Filters,
                inefficiencyField,
                inefficiencyTypeField));
        }

        // No category available: a SELECT of NULLs aliased to every output column with WHERE 0 =
        // 1, so callers get zero rows with the usual column names instead of an error.
        if (processInsightsSelectClauses.Count == 0)
        {
            return new SelectClause(null,
                OutputColumns.Select(c => new ColumnExpression(new ConstantNull(), new ColumnAlias(c.Value))).ToList(),
                null,
                new Where(new BooleanOperatorEqual(new ConstantInteger(0), new ConstantInteger(1))),
                null,
                null,
                null,
                null);
        }

        ISelect selectProcessInsights;
        // A single category query is used as is; two are combined with a UNION list, which relies
        // on both having identical column order from GetProcessInsightQuery.
        if (processInsightsSelectClauses.Count == 1)
        {
            var singleSelect = processInsightsSelectClauses.Single();
            selectProcessInsights = singleSelect;
        }
        else
        {
            var unionList = new UnionList(processInsightsSelectClauses, null);

            selectProcessInsights = unionList;
        }

        // Baseline: same aggregates with an empty group-by and only the request's filters, giving
        // one row of totals over all filtered cases, including the total case count.
        var aggregateDataRequest = new AggregateDataRequestDto
        {
            Aggregates = processInsightsAggregates,
            GroupBy = new List<FieldId>()
        };
        var dataRequest = MetricDataRequest.FromDto(
            aggregateDataRequest,
            appModel,
            processInsightsRequest.Filters);
        // The limit and pagination are null here because the baseline is a single ungrouped row.
        var selectBaselineData = dataRequest.Builder.Build(
            appModel,
            null,
            null,
            dataRequest);

        var selectBaselineAlias = new TableAlias("selectBaseline");
        var selectBaselineDataInline = new TableSourceInlineSubquery(selectBaselineAlias, selectBaselineData);

        // Each baseline metric is cast to float under its original name, matching the casts on the
        // per-category side so that both unpivoted value columns share a type and divisions in the
        // score are fractional.
        var castBaselineFields = new SelectClause(
            null,
            processInsightsAggregates.Select(m => new ColumnExpression(
                    new Cast(
                        new ColumnReference(selectBaselineAlias, new ColumnName(GetMetricFieldName(m.Id))),
                        new DataTypeFloat()),
                    new ColumnAlias(GetMetricFieldName(m.Id))))
                .ToList(),
            new From(selectBaselineDataInline),
            null,
            null,
            null,
            null,
            null);
        var castBaselineFieldsAlias = new TableAlias("castBaselineFields");
        var castBaselineFieldsInline = new TableSourceInlineSubquery(castBaselineFieldsAlias, castBaselineFields);

        // The insights rows are unpivoted on the requested metrics: a row with metrics A and B
        // becomes two rows whose METRIC_ID names A or B and whose METRIC_VALUE holds that value,
        // with label, type and case-count columns repeated.
        var selectProcessInsightsInline = new TableSourceInlineSubquery(new TableAlias("selectProcessInsightsInline"), selectProcessInsights);
        var unpivotProcessInsights = new SelectClause(
            null,
            [new ColumnStar()],
            new From(
                new TableSourceUnpivot(
                    selectProcessInsightsInline,
                    new TableAlias("selectUnpivotProcessInsights"),
                    MetricValueOutputFieldName,
                    MetricIdOutputFieldName,
                    dataMetrics)),
            null,
            null,
            null,
            null,
            null);
        var unpivotProcessInsightsAlias = new TableAlias("unpivotProcessInsightsInline");

        // Same unpivot for the single baseline row, yielding one row per metric with
        // METRIC_BASELINE_VALUE and the total case count.
        var unpivotBaseline = new SelectClause(
            null,
            [new ColumnStar()],
            new From(
                new TableSourceUnpivot(
                    castBaselineFieldsInline,
                    new TableAlias("unpivotBaseline"),
                    MetricBaselineValueOutputFieldName,
                    MetricIdOutputFieldName,
                    dataMetrics)),
            null,
            null,
            null,
            null,
            null);
        var unpivotBaselineAlias = new TableAlias("unpivotBaselineInline");

        // Inner join on METRIC_ID attaches to each insight row the baseline value of the same
        // metric; with one baseline row per metric, the join keeps the insight row count
        // unchanged.
        var joinedUnpivoted = new TableSourceJoin(
            new TableSourceInlineSubquery(unpivotProcessInsightsAlias, unpivotProcessInsights),
            new TableSourceInlineSubquery(unpivotBaselineAlias, unpivotBaseline),
            JoinType.Inner,
            new BooleanOperatorEqual(
                new ColumnReference(unpivotProcessInsightsAlias, MetricIdOutputFieldName),
                new ColumnReference(unpivotBaselineAlias, MetricIdOutputFieldName)));

        // The case-count column survives both unpivots under its metric name; taken from the
        // insights side it is the label's case count, from the baseline side the total.
        var caseCountMetricName = GetMetricFieldName(ProcessInsightsMetric.CaseCount);
        var affectedCasesReference = new ColumnReference(
            unpivotProcessInsightsAlias,
            new ColumnName(caseCountMetricName));
        var totalCasesReference = new ColumnReference(
            unpivotBaselineAlias,
            new ColumnName(caseCountMetricName));
        var piKpiReference = new ColumnReference(
            unpivotProcessInsightsAlias,
            MetricValueOutputFieldName);
        var baselineKpiReference = new ColumnReference(
            unpivotBaselineAlias,
            MetricBaselineValueOutputFieldName);

        var impactScoreExpression = CreateImpactScoreExpression(
            affectedCasesReference,
            totalCasesReference,
            piKpiReference,
            baselineKpiReference);

        // Final projection in OutputColumns order, taking label data and metric values from the
        // insights side and the baseline value and total cases from the baseline side, plus the
        // computed score.
        var processInsights = new SelectClause(
            null,
            new IColumn[]
            {
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, FilterFieldOutputFieldName),
                    null),
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, CategoryOutputFieldName),
                    null),
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, TypeOutputFieldName),
                    null),
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, LabelKeyOutputFieldName),
                    null),
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, ParentNodeIdOutputFieldName),
                    null),
                new ColumnExpression(affectedCasesReference, new ColumnAlias(AffectedCasesOutputFieldName.Value)),
                new ColumnExpression(totalCasesReference, new ColumnAlias(TotalCasesOutputFieldName.Value)),
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, MetricIdOutputFieldName),
                    null),
                new ColumnExpression(
                    new ColumnReference(unpivotProcessInsightsAlias, MetricValueOutputFieldName),
                    null),
                new ColumnExpression(
                    new ColumnReference(unpivotBaselineAlias, MetricBaselineValueOutputFieldName),
                    null),
                new ColumnExpression(impactScoreExpression, new ColumnAlias(ImpactScoreOutputFieldName.Value)),
            },
            new From(joinedUnpivoted),
            null,
            null,
            null,
            null,
            null);
        var processInsightsAlias = new TableAlias("selectImpactScoreInline");
        var processInsightsInline = new TableSourceInlineSubquery(processInsightsAlias, processInsights);
        // Outer wrapper so the sort can refer to the aliased IMPACT_SCORE and AFFECTED_CASES
        // columns. Ties fall back to label key and metric id, giving a stable order before the
        // optional limit.
        return new SelectClause(
            null,
            [new ColumnStar()],
            new From(processInsightsInline),
            null,
            null,
            null,
            new OrderBy(
            [
                new SortColumn(new ColumnReference(processInsightsAlias, ImpactScoreOutputFieldName),
                    SortOrder.Descending),
                new SortColumn(new ColumnReference(processInsightsAlias, AffectedCasesOutputFieldName),
                    SortOrder.Descending),
                new SortColumn(new ColumnReference(processInsightsAlias, LabelKeyOutputFieldName),
                    SortOrder.Ascending),
                new SortColumn(new ColumnReference(processInsightsAlias, MetricIdOutputFieldName),
                    SortOrder.Ascending),
            ]),
            limit.HasValue ? new Limit(new ConstantInteger(limit.Value), null) : null);
    }

    /// <summary>
    /// Builds one category's rows: metrics grouped by the label field and its type, with constant
    /// FILTER_FIELD and CATEGORY columns and a null PARENT_NODE_ID.
    /// </summary>
    private static SelectClause GetProcessInsightQuery(
        ProcessInsightsCategory category,
        AppModel appModel,
        List<MetricDto> metrics,
        FilterSpec filters,
        IField mainGroupByField,
        IField typeField)
    {
        var aggregateRequestDataDto = new AggregateDataRequestDto
        {
            Aggregates = metrics,
            GroupBy = [mainGroupByField.Id, typeField.Id]
        };
        // A StringValueFilter on the grouping field is added to the request filters; Append and
        // ToList build a new list, so the caller's FilterSpec is not modified.
        var extraFilter = new StringValueFilter(mainGroupByField, null, true);
        var originalFilter = new FilterSpec
        {
            Filters = filters.Filters.Append(new Filter[] { extraFilter }).ToList()
        };
        var dataRequest = MetricDataRequest.FromDto(
            aggregateRequestDataDto,
            appModel,
            originalFilter);
        var processInsightsData = dataRequest.Builder.Build(
            appModel,
            null,
            null,
            dataRequest);

        // The category is part of the alias so the two subqueries in a union carry distinct names.
        var tableAlias = new TableAlias($"processInsightsQuery:{category}");
        var processInsightsDataInline = new TableSourceInlineSubquery(tableAlias, processInsightsData);
        // Every metric column, including the case count, is cast to float under its original name,
        // matching the baseline casts.
        var dataMetrics = metrics.Select(m =>
            new ColumnExpression(
                new Cast(
                    new ColumnReference(tableAlias, new ColumnName(GetMetricFieldName(m.Id))),
                    new DataTypeFloat()),
                new ColumnAlias(GetMetricFieldName(m.Id))))
            .ToList();
        // Column order here must match across categories because the results are combined with a
        // union; FILTER_FIELD records which field the label came from.
        var columns = new List<IColumn>
            {
                new ColumnExpression(new ConstantText(mainGroupByField.Id.Value), new ColumnAlias(FilterFieldOutputFieldName.Value)),
                new ColumnExpression(new ConstantText(category.ToString()), new ColumnAlias(CategoryOutputFieldName.Value)),
                new ColumnExpression(
                    new ColumnReference(tableAlias, new ColumnName(GetFieldName(typeField))),
                    new ColumnAlias(TypeOutputFieldName.Value)),
                new ColumnExpression(
                    new ColumnReference(tableAlias, new ColumnName(GetFieldName(mainGroupByField))),
                    new ColumnAlias(LabelKeyOutputFieldName.Value)),
                new ColumnExpression(new ConstantNull(), new ColumnAlias(ParentNodeIdOutputFieldName.Value))
            }
            .Concat(dataMetrics)
            .ToList();
        var processInsights = new SelectClause(
            null,
            columns,
            new From(processInsightsDataInline),
            null,
            null,
            null,
            null,
            null);

        return processInsights;
    }

    /// <summary>
    /// Score between 0 and 100: a case-share factor times a value-deviation factor, each kept
    /// within 0 to 1, times 100.
    /// </summary>
    private static IExpression CreateImpactScoreExpression(
        IExpression affectedCases,
        IExpression totalCases,
        IExpression piKpi,
        IExpression baselineKpi)
    {
        // Share of affected cases, guarded so a zero total yields 0 instead of a division by zero.
        var casesZeroCheck =
            new IfNode(
                new BooleanOperatorUnequal(totalCases, new ConstantInteger(0)),
                new Division(
                    affectedCases,
                    totalCases),
                new ConstantInteger(0));
        // The share is multiplied by 10 and capped at 1, so any label covering at least 10% of
        // cases gets full weight: 5 of 100 cases gives 0.5, while 20 of 100 gives 2, capped to 1.
        var eventCorrelationFactor =
            new Multiplication(
                casesZeroCheck,
                new ConstantInteger(10));
        var eventCorrelationFactorThreshold =
            new IfNode(
                new BooleanOperatorLess(
                    eventCorrelationFactor,
                    new ConstantInteger(1)),
                eventCorrelationFactor,
                new ConstantInteger(1));
        var deviationFactorA = new Abs(piKpi);
        var deviationFactorB = new Abs(baselineKpi);
        // Relative gap as larger absolute value over smaller, minus 1, so it is never below 0: a
        // label value of 15 against a baseline of 10 gives 15/10 − 1 = 0.5.
        var deviationFactor =
            new IfNode(
                new BooleanOperatorGreater(
                    deviationFactorA,
                    deviationFactorB),
                new Subtraction(
                    new Division(deviationFactorA, deviationFactorB),
                    new ConstantInteger(1)),
                new Subtraction(
                    new Division(deviationFactorB, deviationFactorA),
                    new ConstantInteger(1)));
        // The gap is capped at 1, so a value twice the baseline or more counts as full deviation;
        // the next step also floors it at 0.
        var deviationFactorThreshold =
            new IfNode(
                new BooleanOperatorLess(
                    deviationFactor,
                    new ConstantInteger(1)),
                deviationFactor,
                new ConstantInteger(1));
        var deviationFactorNonNegative =
            new IfNode(
                new BooleanOperatorLess(
                    deviationFactorThreshold,
                    new ConstantInteger(0)),
                new ConstantInteger(0),
                deviationFactorThreshold);
        // Equal values score 0. When either value is 0, or they have opposite signs, the ratio is
        // meaningless, so deviation counts as 1. Only same-sign, non-zero pairs reach the ratio
        // branch, which keeps it from dividing by zero.
        var deviationZeroCheck =
            new IfNode(
                new BooleanOperatorEqual(baselineKpi, piKpi),
                new ConstantInteger(0),
                new IfNode(
                    new OrNode([
                        new BooleanOperatorEqual(baselineKpi, new ConstantInteger(0)),
                        new BooleanOperatorEqual(piKpi, new ConstantInteger(0)),
                        new BooleanOperatorLess(
                            new Multiplication(piKpi, baselineKpi),
                            new ConstantInteger(0))
                    ]),
                    new ConstantInteger(1),
                    deviationFactorNonNegative));
        // Example: 20 of 100 cases (factor 1) with value 15 against baseline 10 (factor 0.5) gives
        // 1 × 0.5 × 100 = 50.
        var impacScore =
            new Multiplication(
                new Multiplication(eventCorrelationFactorThreshold, deviationZeroCheck),
                new ConstantInteger(100));
        return impacScore;
    }
}
