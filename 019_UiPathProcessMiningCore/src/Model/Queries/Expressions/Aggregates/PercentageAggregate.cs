/*
 * Models the percentage aggregate, the share of argument values that are true, along with its
 * serialized form. The constructor fixes the result kind to Percentage, Validate reports an
 * argument that is not Boolean, and ToAst averages the argument after casting it to numbers.
 */
using Ast = UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;
using DataKind = UiPath.ProcessMining.Core.Apps.DataKind;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record PercentageAggregate : Aggregate
{
    public PercentageAggregate(
        ExpressionNodeId? id,
        ExpressionNode       expression,
        IEnumerable<Filter>? filters)
    :
        base(
            id, 
            expression,
            AggregationFunction.Percentage,
            DataKind.Percentage, // the kind of this expression. this is always percentage
            filters
        ) {}
    
    /// <summary>
    /// In this field overload the field is wrapped in a FieldReference under a newly created node
    /// id.
    /// </summary>
    public PercentageAggregate(
        ExpressionNodeId?         id,
        IField       field,
        IEnumerable<Filter>? filters
    ) : this(
        id,
        new FieldReference(ExpressionNodeId.New("virtual_percentge_aggregate_argument"), field),
        filters
    ) { }

    /// <summary>
    /// Returns false because an average depends on how often each row occurs: [true, false] gives
    /// 0.5, but repeating the true row gives 2/3.
    /// </summary>
    public override bool IsDuplicationInvariant() { return false; }
    
    /// <summary>
    /// An average over no rows has no value, so the result can be null.
    /// </summary>
    public override bool MayReturnNull() => true;

    public override Aggregate CreateAggregateOfType(
        ExpressionNode expression,
        IEnumerable<Filter>? filters
        ) 
    {
        return new PercentageAggregate(
                        Id, 
                        expression, 
                        filters
                      );
    }

    /// <summary>
    /// When the argument is not Boolean, exactly one error is added, carrying the aggregation name
    /// and the argument's actual kind; otherwise only the base results are returned.
    /// </summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(
        IValidationContext context
    ) =>
        base.Validate(context)
            .Concat(
                Expression.DataKind != DataKind.Boolean
                ? new[]
                  {(
                      (ExpressionNode)this,
                      new MessageDetails(
                          ErrorMessageKeys.PercentageAggregationRequiresBool,
                          new Dictionary<string, string>{
                              ["aggregation"] = Aggregation.GetEnumMemberValue(),
                              ["kind"] = Expression.DataKind.GetEnumMemberValue()
                          }
                      )
                  )}
                : Array.Empty<(ExpressionNode, MessageDetails)>()
            );
    
    /// <summary>
    /// With booleans as 1 and 0, the average is the fraction of true values, e.g. [true, false,
    /// false, true] averages to 0.5.
    /// </summary>
    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new Ast.Avg(
            new Ast.Cast(
                argumentNode,
                new DataTypeNumeric()
            )
        );
}

public record PercentageAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Percentage;

    /// <summary>
    /// A null Filters stays null; the target-typed new builds a PercentageAggregate from the
    /// converted argument and filters.
    /// </summary>
    public override PercentageAggregate ToModel(IAppObjectResolver resolver) =>
        new(Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
