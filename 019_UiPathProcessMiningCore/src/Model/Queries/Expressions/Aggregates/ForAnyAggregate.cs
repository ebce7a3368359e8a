/*
 * Models the "for any" aggregate, which is true when at least one boolean argument value is true,
 * along with its serialized form. Validation limits the argument to Boolean, and ToAst turns the
 * aggregate into a numeric maximum, so the query layer needs no separate boolean aggregate.
 */
using Ast = UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using DataKind = UiPath.ProcessMining.Core.Apps.DataKind;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record ForAnyAggregate : Aggregate
{
    public ForAnyAggregate(
        ExpressionNodeId?         id,
        ExpressionNode       expression,
        IEnumerable<Filter>? filters
    ) :
        base(
            id, 
            expression, 
            AggregationFunction.ForAny,
            filters
        ) { }
    
    /// <summary>
    /// Wraps a bare field in a FieldReference with a newly created node id, so the field can serve
    /// as the aggregated expression.
    /// </summary>
    public ForAnyAggregate(
        ExpressionNodeId? id,
        IField       field,
        IEnumerable<Filter>? filters
    ) : this(
        id,
        new FieldReference(ExpressionNodeId.New("virtual_forany_aggregate_argument"), field),
        filters
    ) { }

    public override bool IsDuplicationInvariant() { return true; }

    /// <summary>
    /// Keeps this node's Id and swaps in the new argument and filters.
    /// </summary>
    public override Aggregate CreateAggregateOfType(
        ExpressionNode expression,
        IEnumerable<Filter>? filters
        ) 
    {
        return new ForAnyAggregate(
                        Id, 
                        expression, 
                        filters
                      );
    }

    /// <summary>
    /// Returns false because ToAst coalesces an empty or all-null maximum to 0 before the boolean
    /// cast.
    /// </summary>
    public override bool MayReturnNull() => false;

    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver) =>
        new BooleanOperatorEqual(  // forany(x) is true iff something in x is true iff max(x) = 1
            resolver.ResolveAggregate(this),
            new ConstantInteger(1)
        );

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(
        IValidationContext context
    ) =>
        base.Validate(context)
            .Concat(
                this.CheckFunctionArguments(
                    [(ExpressionNode: this, FunctionName: Name, AcceptedKinds: new[]
                    {
                        DataKind.Boolean,
                    })]
                )
            );
    
    /// <summary>
    /// Booleans are cast to numbers so that Max applies. For [false, false, true], max(0, 0, 1) =
    /// 1, which gives true. With no rows the maximum is null, and Coalesce turns it into 0, which
    /// is false.
    /// </summary>
    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new Ast.Cast(
            new Ast.Coalesce(
                new Ast.Max(
                    new Ast.Cast(argumentNode, new DataTypeNumeric())
                ),
                new ConstantInteger(0)
            ),
            new Ast.DataTypeBoolean()
        );
}

public record ForAnyAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.ForAny;
    
    /// <summary>
    /// A null Filters stays null through the null-conditional; otherwise each filter DTO is
    /// converted with the same resolver.
    /// </summary>
    public override ForAnyAggregate ToModel(IAppObjectResolver resolver) =>
        new ForAnyAggregate(
            Id, 
            Argument.ToModel(resolver), 
            Filters?.Select(f => f.ToModel(resolver))
            );
}
