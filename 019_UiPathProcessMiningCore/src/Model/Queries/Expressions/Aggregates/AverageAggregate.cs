/*
 * Defines the Average aggregate model and its serialized form. The DTO's ToModel resolves the
 * argument and filters into an AverageAggregate. The model accepts only a numeric, percentage,
 * currency or duration argument, and emits an Avg query node over the translated argument.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record AverageAggregate : Aggregate
{
    public AverageAggregate(ExpressionNodeId? id, ExpressionNode expression, IEnumerable<Filter>? filters)
        : base(id, expression, AggregationFunction.Average, filters)
    {
    }

    /// <summary>
    /// Wraps a bare field in a FieldReference with a fresh node id, so field callers go through the
    /// expression constructor.
    /// </summary>
    public AverageAggregate(ExpressionNodeId? id, IField field, IEnumerable<Filter>? filters)
        : this(id, new FieldReference(ExpressionNodeId.New("virtual_average_aggregate_argument"), field), filters)
    {
    }

    /// <summary>
    /// False because repeats shift the mean: 2 and 4 average 3, while 2, 2, 4 average about 2.67.
    /// </summary>
    public override bool IsDuplicationInvariant() => false;

    public override bool MayReturnNull() => true;

    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter>? filters) =>
        new AverageAggregate(Id, expression, filters);

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) => base.Validate(context)
        .Concat(this.CheckFunctionArguments(Name, DataKind.Numeric, DataKind.Percentage, DataKind.Currency, DataKind.Duration));

    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new Avg(argumentNode);
}

public record AverageAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Average;

    public override AverageAggregate ToModel(IAppObjectResolver resolver) => new(
        Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
