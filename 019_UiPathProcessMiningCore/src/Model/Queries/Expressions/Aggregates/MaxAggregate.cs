/*
 * Models the maximum aggregate over an ordered argument, along with its serialized form.
 * Validation accepts ordinal, numeric, timestamp, percentage, currency and duration arguments, and
 * ToAst maps straight to a Max node over the argument that is already resolved.
 */
using Ast = UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using DataKind = UiPath.ProcessMining.Core.Apps.DataKind;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;


public record MaxAggregate : Aggregate
{
    public MaxAggregate(
        ExpressionNodeId?   id,
        ExpressionNode       expression,
        IEnumerable<Filter>? filters
    ) :
        base(
            id, 
            expression,
            AggregationFunction.Max,
            filters
        ) {}
    
    /// <summary>
    /// In this field overload the field becomes a FieldReference under a newly created node id, and
    /// then the expression constructor runs.
    /// </summary>
    public MaxAggregate(
        ExpressionNodeId?   id,
        IField field,
        IEnumerable<Filter>? filters
    ) : this(
        id,
        new FieldReference(ExpressionNodeId.New("virtual_max_aggregate_argument"), field),
        filters
    ) { }

    /// <summary>
    /// Returns true because repeating a row cannot change a maximum, e.g. max(3, 5, 5) = 5 = max(3,
    /// 5).
    /// </summary>
    public override bool IsDuplicationInvariant() { return true; }
    
    /// <summary>
    /// A maximum over no rows, or over only nulls, has no value, so the result can be null.
    /// </summary>
    public override bool MayReturnNull() => true;

    /// <summary>
    /// Returns a new MaxAggregate with the same Id; the function stays Max whatever the new
    /// argument is.
    /// </summary>
    public override Aggregate CreateAggregateOfType(
        ExpressionNode expression,
        IEnumerable<Filter>? filters
    ) 
    {
        return new MaxAggregate(
                        Id, 
                        expression, 
                        filters
                      );
    }

    /// <summary>
    /// Runs the base checks first, then checks this node's argument against the ordered kinds
    /// below, which do not include Boolean.
    /// </summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(
        IValidationContext context
    ) =>
        base.Validate(context)
            .Concat(
                this.CheckFunctionArguments(
                    [(ExpressionNode: this, FunctionName: Name, AcceptedKinds: new[]
                    {
                        DataKind.Ordinal,
                        DataKind.Numeric,
                        DataKind.Timestamp,
                        DataKind.Percentage,
                        DataKind.Currency,
                        DataKind.Duration
                    })]
                )
            );
    
    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new Ast.Max(
            argumentNode
        );

}

public record MaxAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Max;
    
    /// <summary>
    /// A null Filters stays null; each filter DTO that is present is converted with the resolver.
    /// </summary>
    public override MaxAggregate ToModel(IAppObjectResolver resolver) =>
        new MaxAggregate(Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
