/*
 * Base for aggregation nodes in a query expression tree: each node keeps a row-based argument
 * expression, an aggregation function, a result data kind and a set of filters.
 * BuildAggregateExpression first folds the app's optimizations over the node. It then turns the
 * surviving filters into ANDed boolean AST nodes and wraps the argument as if(filters, argument,
 * null). Finally it hands that wrapped argument to the subclass's ToAst. ToAstExpression takes a
 * separate path through the resolver's ResolveAggregate.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

[ExpressionScope(ExpressionScope.Aggregation)]
public abstract record Aggregate : ExpressionNode
{
    private readonly ExpressionNode _expression;
    private readonly IEnumerable<Filter> _filters;
    private readonly AggregationFunction _function;
    private readonly DataKind _dataKind;

    /// <summary>
    /// Uses the argument's own DataKind as the result kind; the second constructor lets a subclass
    /// state a different one.
    /// </summary>
    protected Aggregate(ExpressionNodeId? id, ExpressionNode expression, AggregationFunction function,
        IEnumerable<Filter> filters) : this(id, expression, function, expression.DataKind, filters)
    {
    }

    protected Aggregate(ExpressionNodeId? id, ExpressionNode expression, AggregationFunction function,
        DataKind dataKind, IEnumerable<Filter> filters) : base(id)
    {
        _function = function;
        Expression = expression;
        _dataKind = dataKind;
        // Null filters become an empty sequence, so Filters and the filter loop in
        // BuildAggregateExpression never see null.
        _filters = filters ?? Enumerable.Empty<Filter>();
    }

    /// <summary>
    /// The name is the enum-member string of the aggregation function, not the type name.
    /// </summary>
    public override string Name => Aggregation.GetEnumMemberValue();

    /// <summary>
    /// The node itself is in aggregation scope, but its argument is evaluated per row.
    /// </summary>
    [ExpressionScope(ExpressionScope.RowBased)]
    public ExpressionNode Expression
    {
        get => _expression;
        init => _expression = value;
    }

    public override ExpressionNodeType Type { get; } = ExpressionNodeType.Aggregate;

    public IEnumerable<Filter> Filters => _filters;

    public AggregationFunction Aggregation => _function;

    public override DataKind DataKind => _dataKind;

    protected override string QueryPrefix => base.QueryPrefix + ":" + nameof(Aggregate);

    public abstract bool IsDuplicationInvariant();

    public IExpression BuildAggregateExpression(AppModel application, MetricDataRequest request,
        IAstExpressionResolver resolver)
    {
        // Folds left starting from this node: each optimization receives the previous one's
        // result, so list order matters, and with no optimizations the result is this node. One
        // optimization type is excluded on this path. Later steps read optimizedAggregate, so
        // filters, argument and subclass may all have been replaced.
        var optimizedAggregate = application.Optimizations
            .Where(op => op is not OptimizationReplaceCountDistinctPrimaryKeyToForeignKey)
            .Aggregate(this,
                (m, oh) => oh.OptimizeAggregate(application, m, request));

        // Filters: Boolean expressions which are ANDed
        var booleanExpressions = new List<IBooleanExpression>();
        // Builds a fresh FieldSourceContext for each filter, passing the optimized aggregate's
        // full filter list as a single group together with the request's cropping, process-graph
        // and conformance settings.
        booleanExpressions.AddRange(optimizedAggregate.Filters.Select(filter => filter.ToAst(
            new FieldSourceContext(application, application.TableGraph, application.Processes,
                application.Optimizations, application.IngestionVersion, request.ProcessCropping(), application.CombinedRuleFilters, application.ProcessTablesFactory,
                new List<IReadOnlyCollection<Filter>> { optimizedAggregate.Filters.ToList().AsReadOnly() }, request.IsProcessGraph,
                request.IsConformance),
            resolver.ResolveField)));

        // Rows that fail any filter feed null to the aggregate instead of their value, so
        // filtering happens inside the aggregation rather than on the rows.
        var arg = new IfNode(new AndNode(booleanExpressions), optimizedAggregate.Expression.ToNonBooleanExpression(resolver),
            new ConstantNull());

        // Dispatches on the optimized node, so the subclass that renders the AST may differ from
        // this one.
        return optimizedAggregate.ToAst(application, request, arg, resolver);
    }

    protected abstract IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode,
        IAstExpressionResolver resolver);

    /// <summary>
    /// Only the argument is reported as a child; filters are not traversed.
    /// </summary>
    public override IEnumerable<ExpressionNode> ListChildren() => [Expression];

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        yield break;
    }

    /// <summary>
    /// Subclasses rebuild the same aggregate kind over a new argument and filter set.
    /// </summary>
    public abstract Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter> filters);

    /// <summary>
    /// The same aggregate, with its filters, over another argument.
    /// </summary>
    public Aggregate CreateAggregateOfType(ExpressionNode expression) => CreateAggregateOfType(expression, Filters);

    public override IExpression ToAstExpression(IAstExpressionResolver resolver) => resolver.ResolveAggregate(this);

    /// <summary>
    /// Record ToString hook: a separator is added only when the base printed something, and Filters
    /// is appended as the sequence object itself.
    /// </summary>
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");

        builder.Append($"{nameof(Expression)} = ");
        builder.Append(Expression);
        builder.Append($", {nameof(Filters)} = ");
        builder.Append(Filters);
        builder.Append($", {nameof(Aggregation)} = ");
        builder.Append(Aggregation.ToString());
        return true;
    }
}
