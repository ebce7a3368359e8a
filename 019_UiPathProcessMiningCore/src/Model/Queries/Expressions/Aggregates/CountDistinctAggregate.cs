/*
 * Defines the CountDistinct aggregate model and its serialized form. The DTO resolves the argument
 * and filters into a CountDistinctAggregate, which emits a CountDistinct query node over the
 * translated argument.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record CountDistinctAggregate : Aggregate
{
    public CountDistinctAggregate(ExpressionNodeId? id, ExpressionNode expression, IEnumerable<Filter>? filters)
        : base(id, expression, AggregationFunction.CountDistinct, DataKind.Numeric, filters)
    {
    }

    public CountDistinctAggregate(ExpressionNodeId? id, IField field, IEnumerable<Filter>? filters)
        : this(id, new FieldReference(ExpressionNodeId.New("virtual_countdistinct_aggregate_argument"), field), filters)
    {
    }

    /// <summary>
    /// True: a repeated value is counted once, so rows 'a', 'a', 'b' give 2 with or without the
    /// duplicate.
    /// </summary>
    public override bool IsDuplicationInvariant() => true;

    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter>? filters) =>
        new CountDistinctAggregate(Id, expression, filters);

    /// <summary>
    /// Reports a non-null result, like Count.
    /// </summary>
    public override bool MayReturnNull() => false;

    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new CountDistinct(argumentNode);
}

public record CountDistinctAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.CountDistinct;

    /// <summary>
    /// A null Filters stays null through the ?. operator rather than becoming an empty sequence.
    /// </summary>
    public override CountDistinctAggregate ToModel(IAppObjectResolver resolver) => new(
        Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
