using JetBrains.Annotations;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;

/// <summary>
/// Aggregates Expression per value of the single grouping. Groupings are evaluated per row, while
/// Expression is evaluated as an aggregation.
/// </summary>
[ExpressionScope(ExpressionScope.RowBased)]
[PublicAPI]
public sealed record FunctionAggregateBy : FunctionBase
{
    /// <summary>
    /// Together with MaxGroupingCount this means exactly one grouping unless the validation options
    /// relax either bound.
    /// </summary>
    private const int MinGroupingCount = 1;
    private const int MaxGroupingCount = 1;

    public FunctionAggregateBy(ExpressionNodeId? id, IEnumerable<ExpressionNode> groupings, ExpressionNode expression) : base(id, FunctionType.AggregateBy)
    {
        // The spread copies the groupings into a new collection, so Count and later enumerations
        // all see the same fixed set.
        Groupings = [.. groupings];
        Expression = expression;
    }

    /// <summary>
    /// The result kind comes from the aggregated expression alone, because the grouping only
    /// decides which rows are combined.
    /// </summary>
    public override DataKind DataKind => Expression.DataKind;

    [ExpressionScope(ExpressionScope.RowBased)] public IReadOnlyCollection<ExpressionNode> Groupings { get; init; }
    [ExpressionScope(ExpressionScope.Aggregation)] public ExpressionNode Expression { get; init; }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        var allowedDataKinds = new[]
            {
                DataKind.Ordinal, DataKind.Nominal, DataKind.Boolean, DataKind.Numeric, DataKind.Timestamp,
                DataKind.Percentage, DataKind.Currency, DataKind.Duration,
            };

        // Groupings are labelled from one, for example "grouping@1", and accept the same kinds as
        // the expression.
        foreach (var message in this.CheckFunctionArguments([
                     .. Groupings.Select((x, i) => (x, $"grouping@{i + 1}", allowedDataKinds)),
                     (Expression, "expression", allowedDataKinds),
                 ]))
        {
            yield return message;
        }

        // Without AllowAggregateByInUngroupedContext at least one grouping is required.
        if ((!context.ValidationOptions.HasFlag(ExpressionValidationOptions.AllowAggregateByInUngroupedContext)
             && Groupings.Count < MinGroupingCount)
            || (!context.ValidationOptions.HasFlag(ExpressionValidationOptions.AllowAggregateByAllowUnlimitedGroupings)
                && Groupings.Count > MaxGroupingCount))
        {
            // Numbers are formatted with the invariant culture so the message arguments do not
            // vary with the server locale.
            yield return
            (
                this,
                new(
                    ErrorMessageKeys.UnsupportedNumberOfArguments,
                    new Dictionary<string, string>
                    {
                        ["function"] = Function.GetEnumMemberValue(),
                        ["count"] = Groupings.Count.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        ["min"] = MinGroupingCount.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        ["max"] = MaxGroupingCount.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    }
                )
            );
        }

        // AggregateBy can not be nested
        foreach (var node in ListChildren().SelectMany(n => n.ListExpressionNodes<FunctionAggregateBy>()))
        {
            yield return
            (
                node,
                new(
                    ErrorMessageKeys.UnsupportedFunctionNesting,
                    new Dictionary<string, string>
                    {
                        ["outer"] = Function.GetEnumMemberValue(),
                        ["inner"] = Function.GetEnumMemberValue(),
                    }
                )
            );
        }

        // The rest of the code currently depends on there being a single base table. Raise an error if no table is there.
        if (context.Table is null)
        {
            if (!context.ValidationOptions.HasFlag(ExpressionValidationOptions.AllowAggregateByInUngroupedContext))
            {
                yield return
                (
                    this,
                    new(
                        ErrorMessageKeys.MissingrequiredTable,
                        new Dictionary<string, string> { ["name"] = "(API error)" }
                    )
                );
            }

            // Every later check compares against the base table, so validation stops here. With
            // AllowAggregateByInUngroupedContext it stops silently.
            yield break;
        }

        // The grouping must be a primary key field of the base table
        var group = Groupings.FirstOrDefault();
        // && binds tighter than ||, so a grouping that is not a field reference always fails. With
        // AllowAggregateByOnNonIdFields any field reference passes. Otherwise the field must be a
        // key of context.Table itself.
        if (group is not null
            && (group is not FieldReference fieldReference
                || !context.ValidationOptions.HasFlag(ExpressionValidationOptions.AllowAggregateByOnNonIdFields)
                && (!(fieldReference.Field.IsPrimaryKey || fieldReference.Field.IsUserConfiguredPrimaryKey)
                    || !fieldReference.Field.Table.Equals(context.Table))))
        {
            yield return
            (
                group,
                new(ErrorMessageKeys.AggregateByPrimaryKey, new Dictionary<string, string> { ["table"] = context.Table.Id })
            );
        }

        // Without a graph, the path, direction and RBAC checks are all skipped.
        if (context.TableGraph is null)
        {
            yield break;
        }

        // This yields one entry per field reference per path message, so one reference can be
        // reported several times.
        var pathErrors =
            Expression.ListExpressionNodes<FieldReference>()
                .Select(r => context.TableGraph.ValidatePath(r.Field.Table, context.Table).Select(m => (reference: r, message: m)))
                .SelectMany(x => x);

        foreach (var (reference, message) in pathErrors)
        {
            yield return (reference, message);
        }

        if (pathErrors.Any())
        {
            // If there are path errors terminate this check - there are no good way to handle then and would result in exception.
            yield break;
        }

        // Each referenced table must reach the base table through many-to-one steps only, so that
        // every base row has at most one value to aggregate.
        if (!context.ValidationOptions.HasFlag(ExpressionValidationOptions.AllowAggregateByWithOneToManyRelationToGroupBy))
        {
            // All object are aggregated by a grouping, so if an object is not on the many-side of the relation to the aggregated expression then we cannot correctly calculate the aggregation.
            foreach (var reference in Expression.ListExpressionNodes<FieldReference>()
                         .Where(r => !context.TableGraph.CheckPathDirection(r.Field.Table, context.Table, RelationshipType.ManyToOne)))
            {
                yield return (reference, new(ErrorMessageKeys.UnsupportedFieldReferenceOneTomany, new Dictionary<string, string>
                {
                    ["fieldTo"] = reference.Field.Display, ["tableTo"] = reference.Field.Table.Id, ["tableFrom"] = context.Table.Id,
                }));
            }
        }

        if (context.RbacFilter is not null)
        {
            foreach (var message in ValidateRbacFilter(context.RbacFilter, context.TableGraph))
            {
                yield return message;
            }
        }
    }

    public override bool MayReturnNull() => Expression.MayReturnNull();

    public override IEnumerable<ExpressionNode> ListChildren()
    {
        // Groupings come first and Expression last. The nesting check above relies on this to
        // search every argument.
        return Groupings.Concat(new ExpressionNode[] { Expression });
    }

    /// <summary>
    /// Only Expression is translated; the grouping does not appear in the AST produced here.
    /// </summary>
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => Expression.ToAstBoolean(resolver);

    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => Expression.ToAstExpression(resolver);

    /// <summary>
    ///     Determines if the <see cref="FunctionAggregateBy" /> is impacted by RBAC filters.
    /// </summary>
    /// <returns>A boolean value indicating whether <see cref="FunctionAggregateBy" /> is impacted by RBAC filters.</returns>
    public bool IsImpactedByRbacFilters(CombineOrFilter filter, TableGraph graph)
    {
        // Any message counts, including the one about several RBAC filters.
        return ValidateRbacFilter(filter, graph).Any();
    }

    private IEnumerable<(ExpressionNode source, MessageDetails error)> ValidateRbacFilter(CombineOrFilter filter, TableGraph graph)
    {
        // This validation is built on the idea that if we remove rows from the base table, and do an aggregation the only thing that has changed is the object count.
        // Since object count serves no real use in itself, we do not check it.
        // But any rows that are removed due to RBAC filters.
        // When we remove a row from the base table, any field that was non-null, for objects that was included will be null after row removal.
        // That means that any path between group-by and expression must be spanned with many-to-one path, otherwise the aggregation might  result in a non-null value for a filtered object.
        if (filter.Filters.Select(f => f.Table).Distinct().Count() > 1)
        {
            // For now only support single table rbac filters.
            yield return
            (
                this, new(ErrorMessageKeys.OnlySignleObjectTableSupported, new Dictionary<string, string>())
                
            );
        }

        // A pair is reported when the grouping table reaches neither the RBAC table nor the
        // reference table through many-to-one steps. In that case removed rows could still
        // contribute values.
        foreach (var table in filter.Filters.Select(f => f.Table))
        {
            var references =
                from grouping in Groupings.SelectMany(g => g.ListExpressionNodes<FieldReference>())
                where !graph.CheckPathDirection(grouping.Field.Table, table, RelationshipType.ManyToOne)
                from reference in Expression.ListExpressionNodes<FieldReference>()
                where !graph.CheckPathDirection(grouping.Field.Table, reference.Field.Table, RelationshipType.ManyToOne)
                select (grouping, reference);

            foreach (var (grouping, reference) in references)
            {
                yield return
                (
                    reference,
                    new(
                        ErrorMessageKeys.UnsupportedRbacFilter,
                        new Dictionary<string, string>
                        {
                            ["referenceTable"] = reference.Field.Table.Id ?? "",
                            ["referenceField"] = reference.Field.Display ?? "",
                            ["groupTable"] = grouping.Field.Table.Id ?? "",
                            ["groupField"] = grouping.Field.Display ?? "",
                            ["rbacTable"] = table.Id ?? "",
                        }
                    )
                );
            }
        }
    }
}
