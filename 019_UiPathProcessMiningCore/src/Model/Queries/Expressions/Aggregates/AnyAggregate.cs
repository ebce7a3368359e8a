/*
 * Computes an aggregate that returns any one value of its argument, built either from an
 * expression or from a field wrapped in a FieldReference. It declares itself duplication invariant
 * and able to return null, and it can rebuild itself with new arguments. For the query syntax
 * tree, it wraps the already-resolved argument in an Any node.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record AnyAggregate : Aggregate
{
    /// <inheritdoc cref="AnyAggregate"/>
    public AnyAggregate(ExpressionNodeId? id, ExpressionNode expression, IEnumerable<Filter> filters) : base(id, expression, AggregationFunction.Any, filters)
    {
    }

    /// <inheritdoc cref="AnyAggregate"/>
    public AnyAggregate(ExpressionNodeId? id, IField field, IEnumerable<Filter> filters) : this(id, new FieldReference(ExpressionNodeId.New("virtual_any_aggregate_argument"), field), filters)
    {
    }

    /// <inheritdoc />
    public override bool IsDuplicationInvariant()
    {
        // Duplicated input rows add no new candidate values, so the result is unaffected.
        return true;
    }

    public override bool MayReturnNull() => true;

    /// <inheritdoc />
    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter> filters)
    {
        // Passes the current Id, so the rebuilt aggregate keeps this node's identity while taking
        // the new expression and filters.
        return new AnyAggregate(Id, expression, filters);
    }

    /// <inheritdoc />
    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver)
    {
        // Only the resolved argument is used; application, request and resolver play no part here.
        return new Any(argumentNode);
    }
}
