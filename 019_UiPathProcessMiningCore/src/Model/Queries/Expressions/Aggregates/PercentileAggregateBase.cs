/*
 * Base for percentile aggregates. Validation yields base messages, then checks that the argument
 * is numeric, currency, duration or percentage, and checks that a constant rank lies between 0 and
 * 1. Translation turns the aggregate into an approximate-percentile AST node over the resolved
 * argument.
 */
using OneOf.Types;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static UiPath.ProcessMining.Core.Model.Queries.Expressions.ExpressionNodeExtensions;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public abstract record PercentileAggregateBase : Aggregate
{
    public PercentileAggregateBase(ExpressionNodeId? id, ExpressionNode expression, AggregationFunction function, IExpression percentileRank, IEnumerable<Filter> filters)
        : base(id, expression, function, filters)
    {
        PercentileRank = percentileRank;
    }

    public IExpression PercentileRank { get; set; }

    /// <summary>
    /// Always false, so a percentile is never treated as unaffected by duplicated rows.
    /// </summary>
    public override bool IsDuplicationInvariant()
    {
        return false;
    }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        // Messages stream lazily in a fixed order: base checks, then argument kinds, then the rank
        // range.
        foreach (var message in base.Validate(context))
        {
            yield return message;
        }
        foreach (var message in this.CheckFunctionArguments(Name, DataKind.Numeric, DataKind.Currency, DataKind.Duration, DataKind.Percentage))
        {
            yield return message;
        }

        // Only constant ranks are range-checked: 1.5 or -0.1 yields InvalidPercentileValue, while
        // 0 and 1 pass; non-constant rank expressions pass unchecked.
        if (PercentileRank is ConstantDouble { Value: < 0 or > 1 })
        {
            yield return (this, new MessageDetails(ErrorMessageKeys.InvalidPercentileValue));
        }
    }

    protected override IExpression ToAst(UiPath.ProcessMining.Core.Apps.AppModel application, MetricDataRequest request, IExpression argumentNode, IAstExpressionResolver resolver)
    {
        // The node is built from the rank expression and the already-resolved argument alone.
        return new PercentileApprox(PercentileRank, argumentNode);
    }
}
