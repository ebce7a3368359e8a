/*
 * Resolves expression nodes into columns of one inline CTE that selects from an input subquery.
 * The three resolver delegates turn aggregates, plain fields and nested expressions into
 * references to this CTE's alias. Along the way they record what they need in _extraFields and
 * _resolvedExpressions. Build must run after resolution, since it reads those collections to emit
 * pass-through columns and computed expression columns. Sub-expressions go to a lazily created
 * nested resolver that becomes this CTE's input, so an expression tree turns into a chain of CTEs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class ExpressionResolverSubQuery : ISubQuery, IAstExpressionResolver
{
    private readonly string BaseAlias;
    private readonly ISubQuery Input;
    private readonly Func<Aggregate, IField> AggregateName;
    private sealed record FieldExpression(EphemeralField Field, IExpression Expression);
    
    /// <summary>
    /// Cache keyed by expression node, so resolving the same node again returns the same generated
    /// column instead of computing it twice.
    /// </summary>
    private readonly Dictionary<ExpressionNode, FieldExpression> _resolvedExpressions;
    private readonly HashSet<IField> _extraFields;
    private readonly int _nestingDepth;

    private ExpressionResolverSubQuery _subExpressionResolver;

    public ExpressionResolverSubQuery(string alias, ISubQuery input, Func<Aggregate, IField> aggregateName)
    {
        BaseAlias = alias;
        Input = input;
        AggregateName = aggregateName;
        _resolvedExpressions = [];
        _extraFields = [];
        Alias = new(BaseAlias);
    }

    private ExpressionResolverSubQuery(
        string alias,
        ISubQuery input,
        ExpressionResolverSubQuery subExpressionResolver,
        Func<Aggregate, IField> aggregateName,
        int nestingDepth) : this(alias, input, aggregateName)
    {
        _subExpressionResolver = subExpressionResolver;
        _nestingDepth = nestingDepth;
        // Nested resolvers keep the base alias plus a depth suffix, e.g. depth 1 gives
        // "alias:SubExpression_1", so each level's CTE name stays distinct.
        Alias = new(alias + (_nestingDepth > 0 ? $":SubExpression_{_nestingDepth}" : string.Empty));
    }

    public ResolveAggregateFunc ResolveAggregate =>
        (Aggregate node) =>
        {
            IField @field = AggregateName(node);
            _extraFields.Add(@field);
            return new CteColumnReference(Alias, ISubQuery.Alias(@field));
        };

    /// <summary>
    /// A field read by an expression is passed through this CTE from its input, like an aggregate.
    /// </summary>
    public ResolveFieldFqnFunc ResolveField => @field => this.MakeAvailable(@field);

    public ResolveExpressionFunc ResolveExpression =>
        (ExpressionNode node) =>
        {
            EphemeralField @field = default;
            FieldExpression fieldExpression = Utils.Utils.TryGetValue(_resolvedExpressions, node);
            if (fieldExpression is not null)
            {
                @field = fieldExpression.Field;
            }
            else
            {
                // Created on the first uncached expression, so sub-expressions are resolved one
                // level deeper, and Build then reads from this resolver instead of Input.
                _subExpressionResolver ??= new ExpressionResolverSubQuery(BaseAlias, Input, _subExpressionResolver, AggregateName, _nestingDepth + 1);
                
                // A node named "Case count" yields "expression:Case_count:" plus a 32-hex-digit
                // GUID, so different nodes with equal names still get distinct columns.
                @field = new($"expression:{node.Name.Replace(" ", "_")}:{Guid.NewGuid():N}", node.DataKind);
                IExpression exp = node.ToAstExpression(_subExpressionResolver);
                _resolvedExpressions[node] = new(@field, exp);
            }

            return new CteColumnReference(Alias, ISubQuery.Alias(@field));
        };

    private CteAlias Alias { get; init; }

    public ITableSource Build()
    {
        var fieldBuilder = new CustomExpressionFieldBuilder(Alias);
        // Pass-through columns come first, fetched from the nested resolver when there is one so
        // that its computed columns are visible here.
        ISubQuery preInput = _subExpressionResolver ?? Input;
        foreach (IField field in _extraFields)
        {
            fieldBuilder.MakeAvailable(field, preInput.MakeAvailable(field));
        }
        
        foreach ((EphemeralField field, IExpression exp) in _resolvedExpressions.Values)
        {
            fieldBuilder.MakeAvailable(field, exp);
        }
        
        return new InlineCommonTableExpression(
            Alias,
            new SelectClause(
                null,
                [.. fieldBuilder.Columns],
                new(preInput.Build()),
                null,
                null,
                null,
                null,
                null
            )
        );
    }

    /// <summary>
    /// The field is recorded only when the input can supply it; the returned inner expression is
    /// not kept, because Build requests the field again from the chosen input.
    /// </summary>
    public IExpression TryMakeAvailable(IField field)
    {
        var inner = Input.TryMakeAvailable(field);
        if (inner is null)
        {
            return null;
        }

        _extraFields.Add(field);
        return new CteColumnReference(Alias, ISubQuery.Alias(field));
    }

    /// <summary>
    /// Finds only fields already recorded as extra columns; unlike TryMakeAvailable it never asks
    /// the input.
    /// </summary>
    public IExpression TryLookup(IField field)
    {
        if (!_extraFields.Contains(field))
        {
            return null;
        }
        
        return new CteColumnReference(Alias, ISubQuery.Alias(field));
    }
}
