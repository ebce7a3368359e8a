/*
 * Builds an inline common table expression that exposes calculated fields, ordinary fields and
 * cropped case time metrics on top of an input subquery. Callers first request fields through
 * TryMakeAvailable, which records them in UsedFields or registers a builder per field id and hands
 * back a column reference into this query's alias. Build then calls BuildSourceAndColumns, which
 * resolves each calculated field's expression, turns aggregate-by functions into left-joined
 * aggregation subqueries and lets the registered builders wrap the result in turn. Build reads
 * UsedFields and the builders only when it runs, so a field requested after Build is not part of
 * the table it returned.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class CalculatedFieldSourceSubQuery : ISubQuery
{
    private readonly ISubQuery _input;
    private readonly FieldSourceContext _context;
    /// <summary>
    /// Every column reference returned by TryMakeAvailable is qualified with this alias.
    /// </summary>
    private readonly CteAlias _alias = new(QueryConstants.ReservedName("CalculatedFieldSource"));
    /// <summary>
    /// Produces null-valued columns for calculated fields that cannot be resolved; Build appends
    /// its columns after the resolved ones.
    /// </summary>
    private readonly CustomExpressionFieldBuilder _extraFields;

    /// <summary>
    /// Keyed by field id, so requesting the same case metric twice reuses one builder.
    /// </summary>
    private readonly Dictionary<FieldId, ICalculatedFieldSourceBuilder> _calculatedFieldSourceBuilders = new();

    /// <summary>
    /// Fields that BuildSourceAndColumns emits as columns, each named by its field id.
    /// </summary>
    public HashSet<IField> UsedFields { get; } = new();

    public CalculatedFieldSourceSubQuery(ISubQuery input, FieldSourceContext context)
    {
        _input = input;
        _context = context;
        _extraFields = new CustomExpressionFieldBuilder(_alias);
    }

    public bool UsedCaseThroughputTime { get; set; }

    public record Edge<T>(T From, T To);

    /// <summary>
    /// Depth-first walk over the calculated fields each expression uses, with an explicit stack. An
    /// edge is yielded for every dependency, even one already visited, so an edge can repeat a
    /// target. Example: A uses B and C, and B uses C, giving edges A→B and A→C; C is popped and
    /// expanded first, then B yields B→C and pushes C, which is skipped on its second pop.
    /// </summary>
    public static IEnumerable<Edge<CalculatedField>> BuildDependencyGraph(CalculatedField root)
    {
        var stack = new Stack<CalculatedField>();
        var visited = new HashSet<CalculatedField>();

        stack.Push(root);

        while (stack.Count > 0)
        {
            var node = stack.Pop();

            // Skips nodes already expanded, so a cycle between calculated fields cannot loop
            // forever.
            if (!visited.Add(node))
            {
                continue;
            }

            foreach (var (_, dependency) in node.Expression.ListUsedFields<CalculatedField>())
            {
                stack.Push(dependency);
                yield return new Edge<CalculatedField>(node, dependency);
            }
        }
    }

    /// <summary>
    /// Try to make the field available, if an implementation is found then the expression
    /// required to retrieve the field is returned
    /// </summary>
    public IExpression? TryMakeAvailable(IField field)
    {
        // Only calculated fields that have expressions that can be resolved, generate new select statements
        if (field is CalculatedField calculatedField)
        {
            // RBAC: if this calculated field depends on fields filtered by RBAC, it should return null
            if (field is { Exists: true } and { } && !NullDueToRbacFilters(field) && DatabaseTypeValidation.IsValidDatabaseTypeForFieldKind(field.DatabaseType, field.DataKind))
            {
                // The matching column is produced in BuildSourceAndColumns under the field id.
                UsedFields.Add(field);
                return new CteColumnReference(_alias, calculatedField.Id.Value);
            }

            // A calculated field that does not exist, is hit by RBAC filters or has a database
            // type that does not fit its data kind becomes a null column and never enters
            // UsedFields.
            return _extraFields.NullForField(field);
        }

        // Case throughput, cycle and waiting time get dedicated builders only when process
        // cropping is active; otherwise they are resolved like any other field below.
        var processCropping = _context.ProcessCropping;
        if (processCropping != null)
        {
            ICalculatedFieldSourceBuilder? builder = null;

            if (field.Equals(processCropping.Process.Cases.ThroughputTime))
            {
                builder = GetOrAdd<CaseThroughputTimeFieldSourceBuilder>(field);
            }

            if (field.Equals(processCropping.Process.Cases.CycleTime))
            {
                builder = GetOrAdd<CaseCycleTimeFieldSourceBuilder>(field);
            }

            if (field.Equals(processCropping.Process.Cases.WaitingTime))
            {
                builder = GetOrAdd<CaseWaitingTimeFieldSourceBuilder>(field);
            }

            // The builder names its own output column, so the reference uses its alias rather than
            // the field id.
            if (builder != null)
            {
                return new CteColumnReference(_alias, builder.ColumnAlias);
            }
        }

        // Only a field the input can supply is exposed here; a null result means neither can
        // provide it.
        var unresolvedSource = _input.TryMakeAvailable(field);
        if (unresolvedSource == null)
        {
            return null;
        }

        UsedFields.Add(field);
        return new CteColumnReference(_alias, field.Id.Value);
    }

    public ITableSource Build()
    {
        // Selects the resolved columns plus the null placeholder columns from the built source;
        // the remaining select clause parts stay empty.
        var (source, columns) = BuildSourceAndColumns();
        var cte = new InlineCommonTableExpression(_alias,
            new SelectClause(
                null,
                new ListOf<IColumn>([..columns, .._extraFields.Columns]),
                new From(source), null, null, null, null));

        return cte;
    }

    public (ITableSource, ICollection<ColumnExpression>) BuildSourceAndColumns()
    {
        // With nothing requested, the input passes through unchanged with no columns of its own.
        if (UsedFields.Count == 0 && _calculatedFieldSourceBuilders.Count == 0)
        {
            return (_input.Build(), new List<ColumnExpression>());
        }

        // RBAC: if a used CalculatedField refers to fields filtered by RBAC,
        // it should return null. This is checked by ensuring that all used fields
        // that are also CalculatedFields qualify.
        // It also only includes CalculatedFields, so "normal"
        // Fields will not trigger this check.
        // Note also that non-CalculatedFields that are restricted will not appear in UsedFields, since
        // they will be rejected during retrieval.
        var calculatedFieldsNotFiltered = UsedFields.OfType<CalculatedField>().Where(field => !NullDueToRbacFilters(field)).ToList();
        // Holds ordinary fields and any calculated field failing the RBAC check here; these are
        // read straight from the resolved source.
        var otherUsedFields = UsedFields.Except(calculatedFieldsNotFiltered);

        // Collects every calculated field reachable from the non-optimized used fields, which are
        // the ones their expressions depend on.
        var dependees = calculatedFieldsNotFiltered
            .Where(f => !CalculatedFieldHasOptimization(f))
            .SelectMany(BuildDependencyGraph)
            .Select(edge => edge.To).ToHashSet();

        // Dependencies get a fresh nested instance over the same input, so calculated fields named
        // inside expressions can be requested from it in turn.
        var source = dependees.Count > 0
            ? new CalculatedFieldSourceSubQuery(_input, _context)
            : _input;

        var appModel = _context.AppModel;

        // We need to generate a subquery with all the aggregate functions
        List<ExpressionNode> expressions = [];
        // Optimized fields are left out because they read a precomputed replacement field instead
        // of evaluating their expression.
        expressions.AddRange(calculatedFieldsNotFiltered.Where(field => !CalculatedFieldHasOptimization(field)).Select(field => field.Expression));
        var (withAggregations, aggregateLookup) = GenerateAggregateBySubQueries(source, appModel, expressions);

        // Resolves aggregate nodes in expressions to the ephemeral fields produced by the
        // aggregate-by joins.
        var mergedSource = new ExpressionResolverSubQuery($"{_alias.Value}:ResolvedExpressions", withAggregations, aggregateLookup);

        List<ColumnExpression> columns = [];
        // A used field that another used field depends on is read from the resolved source; the
        // rest get their expression inlined or their precomputed replacement.
        columns.AddRange(calculatedFieldsNotFiltered.Select(field => dependees.Contains(field)
            ? new ColumnExpression(IFieldMakeAvailableExtensions.MakeAvailable(mergedSource, field), new ColumnAlias(field.Id.Value))
            : new ColumnExpression(CalculatedFieldOrOptimization(mergedSource, field, mergedSource), new ColumnAlias(field.Id.Value))).Union(otherUsedFields.Select(f => new ColumnExpression(IFieldMakeAvailableExtensions.MakeAvailable(mergedSource, f), new ColumnAlias(f.Id.Value)))));

        if (_calculatedFieldSourceBuilders.Count == 0)
        {
            return (mergedSource.Build(), columns.ToList());
        }

        // Builders receive the case identifier to group by; it is null only when there is no
        // cropped process.
        var caseIdExpression = _context.ProcessCropping?.Process is {} process
            ? IFieldMakeAvailableExtensions.MakeAvailable(mergedSource, process.CaseIdentifier)
            : null;

        var outSource = mergedSource.Build();
        ICollection<ColumnExpression> outColumns = columns;
        // Each builder wraps the previous output and column list, so later builders see earlier
        // builders' columns.
        foreach (var builder in _calculatedFieldSourceBuilders.Values)
        {
            (outSource, outColumns) = builder.Build(outSource, caseIdExpression, outColumns, _context);
        }

        return (outSource, outColumns);
    }

    /// <summary>
    /// Chains one left join per aggregate-by function onto the input and returns the chained query
    /// with a lookup from each aggregate to the field holding its value.
    /// </summary>
    private static (ISubQuery, Func<Aggregate, IField>) GenerateAggregateBySubQueries(ISubQuery input, AppModel appModel, IReadOnlyCollection<ExpressionNode> expressions)
    {
        Dictionary<Aggregate, EphemeralField> lookup = [];
        // Numbers aggregates by position across all expressions. The same aggregate seen twice
        // keeps its first number, so ToDictionary sees each key once.
        var aggregateId = expressions
            .SelectMany(expression => expression.ListExpressionNodes<Aggregate>())
            .Distinct()
            .Select((a, n) => (a, n))
            .ToDictionary(p => p.a, p => p.n);

        // Builds the ephemeral field for an aggregate; the second distinct aggregate, for example,
        // gets Metric.IdPrefix followed by "FunctionAggregateBy:1", the same id its metric column
        // uses.
        Func<Aggregate, (Aggregate a, EphemeralField field)> to = a => (a,new($"{Metric.IdPrefix}{ToId(a)}", a.DataKind));

        // Every aggregate gets a lookup entry, including aggregates that sit outside any
        // aggregate-by function.
        foreach (var aggregate in expressions.SelectMany(expression => expression.ListExpressionNodes<Aggregate>()))
        {
            lookup[aggregate] = to(aggregate).field;
        }
        
        foreach (var function in expressions.SelectMany(expression => expression.ListExpressionNodes<FunctionAggregateBy>()))
        {
            // Only groupings that are plain field references take part in the grouping and the
            // join condition.
            var grouping = function.Groupings.OfType<FieldReference>().Select(fr => fr.Field).Distinct().ToList();

            // Data subquery
            var metrics = function.Expression.ListExpressionNodes<Aggregate>().Distinct().ToList();
            // Metrics are keyed by the same id as the ephemeral fields, so each field matches its
            // metric column in the aggregation query.
            var aggregations =
                MetricDataQueryBuilder.GenerateCalculateMetricQuery(appModel,
                    new MetricDataRequest(
                            appModel,
                            null,
                            null,
                            NonMatchingNullRecord.Hide)
                        { Metrics = metrics.ToDictionary(ToId, aggregate => new Metric(aggregate)), GroupBy = grouping },
                    () => throw new InvalidOperationException("No stack-row should be generated"),
                    nameof(FunctionAggregateBy));

            // Grouping fields must be exposed by the aggregation query before they can appear in
            // the join condition.
            foreach (var field in grouping)
            {
                aggregations.MakeAvailable(field);
            }

            // A left join keeps every input row and gives null metric values where no group
            // matches the row's grouping field values.
            var join = new SubQuery(nameof(FunctionAggregateBy), input, new(null, null,
                new From(new TableSourceJoin(SubQuery.TableSourcePlaceholder, aggregations.Build(), JoinType.Left,
                    new AndNode(new ListOf<IBooleanExpression>([..grouping.Select(field =>
                        new BooleanOperatorEqual(aggregations.Lookup(field), input.MakeAvailable(field)))]))))));

            foreach (var (aggregate, field) in metrics.Select(to))
            {
                join.MakeAvailable(field, aggregations.Lookup(field));
            }

            // The next aggregate-by function joins on top of this one, so the joins build up into
            // a chain.
            input = join;
        }

        foreach (var (aggregate, field) in lookup)
        {
            input.MakeAvailable(field);
        }

        // Asking for an aggregate not found in the given expressions throws instead of returning a
        // field.
        return (input, aggregate => lookup.TryGetValue(aggregate, out var field) ? field : throw new InvalidOperationException($"aggregate '{aggregate.Name}' encountered outside of a calculated field"));

        string ToId(Aggregate aggregate) => $"{nameof(FunctionAggregateBy)}:{aggregateId[aggregate]}";
    }
    
    /// <summary>
    /// True for a restricted field, or for a calculated field with an aggregate-by function
    /// impacted by the app model's combined rule filters; without such filters only the restriction
    /// flag counts.
    /// </summary>
    private bool NullDueToRbacFilters(IField? field)
    {
        if (field is { IsRestricted: true })
        {
            return true;
        }
        
        if (field is CalculatedField calculatedFieldField)
        {
            return calculatedFieldField.Expression.ListExpressionNodes<FunctionAggregateBy>()
                .Any(function => _context.AppModel.CombinedRuleFilters is {} rbacFilters && function.IsImpactedByRbacFilters(rbacFilters, _context.AppModel.TableGraph));
        }

        return false;
    }
    
    /// <summary>
    /// Without a precomputed replacement, the expression is evaluated only where the field's table
    /// primary key is not null, so rows with no record in that table yield null.
    /// </summary>
    private IExpression CalculatedFieldOrOptimization(ISubQuery input, CalculatedField field, IAstExpressionResolver resolver)
    {
        var optimization = TryGetOptimization(field);
        return optimization is null
            ? new IfNode(new IsNullOperator(input.MakeAvailable(field.Table.PrimaryKey)), new ConstantNull(), field.ToAst(resolver))
            : input.MakeAvailable(optimization.ReplacementField);
    }

    private OptimizationReplacePrecomputedCalculatedField? TryGetOptimization(CalculatedField field)
    {
        // The first precomputed field whose settings hash equals the field's wins.
        return _context.PreCalculatedFields.FirstOrDefault(pcf => field.SettingsHash == pcf.SettingsHash);
    }

    private bool CalculatedFieldHasOptimization(CalculatedField field)
    {
        return TryGetOptimization(field) != null;
    }


    /// <summary>
    /// Creates a builder of type T on the first request for a field id and returns that same
    /// builder on later requests.
    /// </summary>
    private ICalculatedFieldSourceBuilder GetOrAdd<T>(IField field)
        where T : ICalculatedFieldSourceBuilder, new()
    {
        if (!_calculatedFieldSourceBuilders.TryGetValue(field.Id, out var builder))
        {
            builder = new T { };
            _calculatedFieldSourceBuilders.Add(field.Id, builder);
        }

        return builder;
    }
}
