/*
 * Represents a metric data query made of group-by fields, named metrics, and optional binning and
 * stacks, and checks it before use. FromDto resolves the DTO's filters against the app model and
 * passes them on with the DTO to build the request. ValidateRequest runs the base checks and
 * rejects group-by and binning tables that would form an unscalable join. It then throws on the
 * first error-category message from aggregate-filter and metric validation, and finally rejects
 * stacks without a group-by. The binning field is treated like an extra group-by field, both in
 * the join checks and in the output field set.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Model.Queries;

public partial record MetricDataRequest(AppModel App, IDataQueryBuilder Builder, IRecordsToResponseFormatter Formatter, NonMatchingNullRecord NonMatchingNullRecord) : DataRequestBase(App, Builder, Formatter)
{
    private static readonly MetricDataRecordsToResponseFormatter MetricDataFormatter = new();
    private static readonly MetricDataQueryBuilder MetricDataQueryBuilder = new();

    public NonMatchingNullRecord NonMatchingNullRecord { get; init; } = NonMatchingNullRecord;

    public IReadOnlyDictionary<string, Metric> Metrics { get; init; } = new Dictionary<string, Metric>();

    public BinningSpec? Binning { get; init; }

    public IReadOnlyList<IField> GroupBy { get; init; } = new List<IField>();

    public StacksSpec? Stacks { get; set; }

    public static MetricDataRequest FromDto(AggregateDataRequestDto req, AppModel appModel)
    {
        var filters = FilterSpec.FromDto(req.Filters, appModel);
        return FromDto(req, appModel, filters);
    }

    public override void ValidateRequest()
    {
        base.ValidateRequest();

        // The binning field's table counts too, because binning also groups rows; the hash set
        // holds each table once.
        var tablesInvolved = GroupBy.Select(x => x.Table)
            .Concat(GetExtraFieldsToCheckExplodingJoinFor().Select(f => f.Table))
            .Distinct()
            .ToHashSet();
        // The exception is built up front and handed to the check; its tables detail lists the
        // quoted ids joined by commas, e.g. 'A', 'B'.
        App.TableGraph.VerifyNoUnscalableJoin(
            tablesInvolved,
            new BadRequestException(
                ErrorMessageKeys.GroupByCausesExplodingJoin,
                new Dictionary<string, string>
                {
                    ["tables"] = "'" + string.Join("', '", tablesInvolved.Select(x => x.Id)) + "'"
                }));

        // Aggregate-filter problems come first in the sequence. Only the first message whose key
        // category is an error is thrown, so non-error messages are skipped and later errors go
        // unreported.
        var firstError = ValidateMetricFilters(Metrics.Values)
            .Concat(ValidateMetrics(App, GroupBy.Concat(GetExtraFieldsToCheckExplodingJoinFor())))
            .Select(x => x.Item2)
            .FirstOrDefault(message => message.Key.GetEnumMessageCategory().IsError());
        if (firstError != null)
        {
            throw new BadRequestException(firstError.Key, firstError.Details);
        }

        // This check runs after metric validation, so a metric error takes precedence over this
        // one.
        if (Stacks != null && GroupBy.Count == 0)
        {
            throw new BadRequestException(ErrorMessageKeys.StacksWithoutGroupByUnsupported);
        }

        IEnumerable<(ExpressionNode, MessageDetails)> ValidateMetricFilters(IEnumerable<Metric> metrics)
        {
            // Validate filters at the Aggregate level.
            // We already validate the filters at the whole metric, taking into account the appmodel row filter.
            // We still need to explicitly validate the aggregate filters, and additionally
            //  verify that all aggregate filters are on the same table as the aggregate itself.
            // This will prevent us from actually using the aggregate filters in non-exploding joins
            //  if there is no other place in the metric that needed that table.
            var aggregates = metrics.SelectMany(x => x.Expression.ListExpressionNodes().OfType<Aggregate>()).Distinct()
                .ToList();
            // Maps each distinct aggregate to the tables its own field references touch; these are
            // the only tables its filters may use.
            var aggregateTables = aggregates.Select(aggregate => (aggregate,
                    fieldRefTables: aggregate.Expression.ListExpressionNodes<FieldReference>().Select(f => f.Field.Table)
                        .Distinct()))
                .ToDictionary(x => x.aggregate, x => x.fieldRefTables);
            // For example, an aggregate over a field of table X with a filter on table Y is
            // reported, while a filter on X passes.
            var badAggregates = aggregates.Where(a => a.Filters.Any(f => !aggregateTables[a].Contains(f.Table)));
            return badAggregates.Select(aggregate =>
                (aggregate: (ExpressionNode)aggregate,
                    message: new MessageDetails(ErrorMessageKeys.AggregateFilterOnDifferentTableThanAggregate,
                        new Dictionary<string, string>())));
        }

        IEnumerable<(ExpressionNode, MessageDetails)> ValidateMetrics(AppModel application, IEnumerable<IField> groupBys)
        {
            // Metrics matched by IsKnownSafeMetric skip metric validation entirely.
            var metricsToValidate =
                Metrics.Values.Where(metric =>
                    !IsKnownSafeMetric(metric));

            // With no group-by fields the primary table passed is null; otherwise it is the
            // primary table of the group-by tables, and here the group-by list includes the
            // binning field.
            var res = metricsToValidate.SelectMany(metric =>
                metric.Validate(
                    !groupBys.Any()
                        ? null
                        : App.TableGraph.PrimaryTable(groupBys.Select(f => f.Table).ToHashSet()),
                    groupBys,
                    application.TableGraph,
                    application.CombinedRuleFilters));
            return res;
        }

        static bool IsKnownSafeMetric(Metric metric)
        {
            // Only a CountDistinct directly over a field reference whose id is exactly one of
            // these strings is exempt; a null id never matches.
            var safeOrderingFieldIds = new[] {"MB_purchase_order_item_ID", "MB_purchase_order_item_ID_internal"};

            return metric.Expression is Aggregate
                   {
                       Aggregation: AggregationFunction.CountDistinct,
                       Expression: FieldReference fieldReference
                   }
                   && safeOrderingFieldIds.Contains(fieldReference.Id?.Value);
        }
    }

    /// <summary>
    /// Empty when there is no binning, otherwise only the binning field.
    /// </summary>
    protected IReadOnlyList<IField> GetExtraFieldsToCheckExplodingJoinFor() => Binning is null
        ? []
        : [Binning.Field];

    protected override IReadOnlyList<IField> GetGroupByFields() => GroupBy;

    /// <summary>
    /// Union of the group-by fields, every field used in any metric expression, and the binning
    /// field; the set drops duplicates.
    /// </summary>
    protected override ISet<IField> GetOutputFields() =>
        GroupBy.Union(Metrics.Values.SelectMany(aggregate =>
                aggregate.Expression.ListUsedFields().Select(p => p.Field)))
            .Union(GetExtraFieldsToCheckExplodingJoinFor())
            .ToHashSet();
}
