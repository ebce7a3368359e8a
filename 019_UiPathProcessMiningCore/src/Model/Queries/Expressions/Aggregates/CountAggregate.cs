/*
 * Defines the Count aggregate model and its serialized form. The DTO resolves the argument and
 * filters into a CountAggregate, which emits a Count query node over the translated argument.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record CountAggregate : Aggregate
{
    /// <summary>
    /// Passes DataKind.Numeric to the base, and since this record has no Validate override, it puts
    /// no restriction of its own on the argument kind.
    /// </summary>
    public CountAggregate(ExpressionNodeId? id, ExpressionNode expression, IEnumerable<Filter>? filters)
        : base(id, expression, AggregationFunction.Count, DataKind.Numeric, filters)
    {
    }

    public CountAggregate(ExpressionNodeId? id, IField field, IEnumerable<Filter>? filters)
        : this(id, new FieldReference(ExpressionNodeId.New("virtual_count_aggregate_argument"), field), filters)
    {
    }

    /// <summary>
    /// False: each repeated row adds one to the count.
    /// </summary>
    public override bool IsDuplicationInvariant() => false;

    /// <summary>
    /// Rebuilds the same aggregate kind around a new argument and filters, keeping the Id.
    /// </summary>
    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter>? filters) =>
        new CountAggregate(Id, expression, filters);

    public override bool MayReturnNull() => false;

    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new Count(argumentNode);
}

public record CountAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Count;

    public override CountAggregate ToModel(IAppObjectResolver resolver) => new(
        Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
