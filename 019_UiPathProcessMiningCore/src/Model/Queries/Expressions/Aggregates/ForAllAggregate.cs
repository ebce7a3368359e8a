using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

/// <summary>
/// Represents a 'ForAll' aggregate function.
/// This aggregate returns true for a group, if the expression is true for all data loading units.
/// Data loading units are often rows of an event log, but they can also be cases or events, depending on the context.
/// </summary>
public record ForAllAggregate : Aggregate
{
    /// <summary>
    /// No result kind is passed, unlike the count aggregates.
    /// </summary>
    public ForAllAggregate(ExpressionNodeId? id, ExpressionNode expression, IEnumerable<Filter>? filters)
        : base(id, expression, AggregationFunction.ForAll, filters)
    {
    }

    public ForAllAggregate(ExpressionNodeId? id, IField field, IEnumerable<Filter>? filters)
        : this(id, new FieldReference(ExpressionNodeId.New("virtual_forall_aggregate_argument"), field), filters)
    {
    }

    /// <summary>
    /// Duplicated rows repeat values already seen, so the minimum and the result stay the same.
    /// </summary>
    public override bool IsDuplicationInvariant() => true;

    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter>? filters) =>
        new ForAllAggregate(Id, expression, filters);

    public override bool MayReturnNull() => false;

    /// <summary>
    /// Compares the resolved aggregate with 1 so it can be used directly as a condition.
    /// </summary>
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
    {
        IExpression aggregate = resolver.ResolveAggregate(this);
        IBooleanExpression result = new BooleanOperatorEqual(aggregate, new ConstantInteger(1));
        return result;
    }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) => base.Validate(context)
        .Concat(this.CheckFunctionArguments(Name, DataKind.Boolean));

    /// <summary>
    /// Booleans become 1/0 and null counts as false (0); the minimum is 1 only if every unit is
    /// true. An empty group gives a null minimum, coalesced to 1, so it is true. Example: true,
    /// null, true gives 1, 0, 1, minimum 0, false.
    /// </summary>
    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver) =>
        new Cast(
            new Coalesce(
                new Min(new Coalesce(new Cast(argumentNode, new DataTypeNumeric()), new ConstantInteger(0))),
                new ConstantInteger(1)),
            new DataTypeBoolean());
}

public record ForAllAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.ForAll;

    public override ForAllAggregate ToModel(IAppObjectResolver resolver) => new(
        Id, Argument.ToModel(resolver), Filters?.Select(f => f.ToModel(resolver)));
}
