/*
 * Three delegates, each turning one kind of input (an aggregate, a field or an expression node)
 * into an IExpression. An IAstExpressionResolver bundles one delegate of each kind, so callers can
 * pass all three together.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries;

public delegate IExpression ResolveAggregateFunc(Core.Model.Queries.Expressions.Aggregates.Aggregate aggregate);
public delegate IExpression ResolveFieldFqnFunc(IField field);

public delegate IExpression ResolveExpressionFunc(Expressions.ExpressionNode field);

public interface IAstExpressionResolver
{
    public ResolveAggregateFunc ResolveAggregate { get; }
    public ResolveFieldFqnFunc ResolveField { get; }
    public ResolveExpressionFunc ResolveExpression { get; }
}
