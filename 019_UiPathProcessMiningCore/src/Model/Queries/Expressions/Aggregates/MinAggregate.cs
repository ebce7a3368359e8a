/*
 * Models the minimum aggregate over an ordered argument, along with its serialized form. The field
 * constructor feeds the expression constructor, Validate limits the argument to ordered kinds, and
 * ToAst wraps the resolved argument in a Min node.
 */
using Ast = UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using DataKind = UiPath.ProcessMining.Core.Apps.DataKind;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;


public record MinAggregate : Aggregate
{
    public MinAggregate(
        ExpressionNodeId?   id,
        ExpressionNode       expression,
        IEnumerable<Filter>? filters
    ) :
        base(
            id, 
            expression,
            AggregationFunction.Min,
            filters
        ) {}
    
    /// <summary>
    /// This field overload wraps the field in a FieldReference under a newly created node id.
    /// </summary>
    public MinAggregate(
        ExpressionNodeId?   id,
        IField field,
        IEnumerable<Filter>? filters
    ) : this(
        id,
        new FieldReference(ExpressionNodeId.New("virtual_min_aggregate_argument"), field),
        filters
    ) { }

    /// <summary>
    /// Returns true because a duplicated row never lowers or raises a minimum, e.g. min(2, 2, 7) =
    /// 2.
    /// </summary>
    public override bool IsDuplicationInvariant() { return true; }

    /// <summary>
    /// No rows, or only nulls, leave the minimum undefined, so callers must allow for null.
    /// </summary>
    public override bool MayReturnNull() => true;

    /// <summary>
    /// Keeps the Id; only the argument and filters change, and the result is still a MinAggregate.
    /// </summary>
    public override Aggregate CreateAggregateOfType(
        ExpressionNode expression,
        IEnumerable<Filter>? filters
    ) 
    {
        return new MinAggregate(
                        Id, 
                        expression, 
                        filters
                      );
    }    
    
    /// <summary>
    /// Runs the base checks, then checks this node's argument against the same six kinds that Max
    /// accepts.
    /// </summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(
        IValidationContext context
    ) =>
        base.Validate(context)
            .Concat(
                this.CheckFunctionArguments(
                    [(ExpressionNode: this, FunctionName: Name, AcceptedKinds: new[]{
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
        new Ast.Min(
            argumentNode
        );

}

public record MinAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Min;
    
    /// <summary>
    /// A null Filters collection stays null; otherwise each filter DTO is converted through the
    /// resolver.
    /// </summary>
    public override MinAggregate ToModel(IAppObjectResolver resolver) =>
        new MinAggregate(Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));

}
