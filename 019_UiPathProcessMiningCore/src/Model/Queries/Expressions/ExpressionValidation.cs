/*
 * Checks an expression tree and returns a lazy sequence of (node, message) pairs, one pair per
 * problem found. ValidateTree flattens the tree once and chains nine checks in a fixed order:
 * size, ids, depth, scope, per-node rules, disallowed fields, table reachability, metric field use
 * and metric data kind. The scope and table checks read ExpressionScopeAttribute from each node's
 * type. For a child, they also read it from the parent's public field or property that holds that
 * child, which is found by reflection. No check runs until the result is enumerated, and
 * enumerating it again reruns them.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions;

public static class ExpressionValidation
{
    public static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateTree(this ExpressionNode root, IValidationContext context)
    {
        // The node list is built eagerly and shared by the count, id and per-node checks, so the
        // tree is walked once for all three instead of once per check.
        var nodes = root.ListExpressionNodes().ToList();
        var validators = new List<Func<IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)>>>()
        {
            () => ValidateExpressionTreeNodeCount(root, nodes),
            () => ValidateExpressionTreeNodeIds(root, nodes),
            () => ValidateExpressionTreeDepth(root),
            () => ValidateExpressionScope(root, context.ExpressionScope),
            () => ValidateExpressionNodesIndividually(nodes, context),
            () => ValidateNoFieldsDependingOnCroppingFilterAreUsed(root, context),
            () => ValidateUsedFieldsAreReachable(root, context),
            () => ValidateMetricsUseAtLeastOneField(root, context),
            () => ValidateMetricsAreNumberLike(root, context)
        };

        // SelectMany invokes each lambda only when enumeration reaches it, so a caller that stops
        // at the first message skips the later checks. Messages come out in the order of the list
        // above.
        return validators.SelectMany(validator => validator());
    }

    /// <summary>
    /// Only applies in Aggregation scope. HasFlag also accepts scopes that combine Aggregation with
    /// other flags. It reports a single message on the root when the expression uses no field at
    /// all.
    /// </summary>
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateMetricsUseAtLeastOneField(ExpressionNode root, IValidationContext context)
    {
        if (root.ListUsedFields().Any() || !context.ExpressionScope.HasFlag(ExpressionScope.Aggregation))
        {
            yield break;
        }

        yield return
        (
            root,
            new MessageDetails
            (
                ErrorMessageKeys.MetricMustUseAtLeastOneField,
                new Dictionary<string, string>()
            )
        );
    }

    /// <summary>
    /// This check is opt-in through DisallowNonNumberLikeMetrics and also requires Aggregation
    /// scope. Only the root's DataKind is tested, so a metric that returns a number passes even if
    /// its subexpressions are of other kinds.
    /// </summary>
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateMetricsAreNumberLike(ExpressionNode root, IValidationContext context)
    {
        var allowed = new[]
        {
            DataKind.Numeric,
            DataKind.Currency,
            DataKind.Duration,
            DataKind.Percentage
        };
        
        if (!context.ValidationOptions.HasFlag(ExpressionValidationOptions.DisallowNonNumberLikeMetrics))
        {
            yield break;
        }

        if (!context.ExpressionScope.HasFlag(ExpressionScope.Aggregation))
        {
            yield break;
        }
        
        if (allowed.Contains(root.DataKind))
        {
            yield break;
        }

        yield return
        (
            root,
            new MessageDetails
            (
                ErrorMessageKeys.MetricMustBeNumberLike,
                new Dictionary<string, string>
                {
                    { "expected", string.Join(", ", allowed.Select(EnumExtensions.GetEnumMemberValue)) },
                    { "actual", root.DataKind.GetEnumMemberValue() }
                }
            )
        );
    }

    /// <summary>
    /// When DisallowedFields is null the check is off. Otherwise each use of a disallowed field
    /// yields its own message on the referencing node, so a field used twice gives two messages.
    /// </summary>
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateNoFieldsDependingOnCroppingFilterAreUsed(ExpressionNode root, IValidationContext context)
    {
        if (context.DisallowedFields is null)
        {
            yield break;
        }

        foreach (var (node, dependency) in root.ListUsedFields())
        {
            if (!context.DisallowedFields.Contains(dependency))
            {
                continue;
            }

            yield return
            (
                node,
                new MessageDetails
                (
                    ErrorMessageKeys.CalculatedFieldUsesCroppingFilter,
                    new Dictionary<string, string>
                    {
                        { "calculatedField", context.CalculatedField?.Display ?? "(unknown field)" },
                        { "uses", dependency.Display }
                    }
                )
            );
        }
    }

    /// <summary>
    /// Walks the tree depth-first, carrying with each node the set of tables that node may read.
    /// The walk starts from the tables reachable by simple join from context.Table, and any field
    /// reference outside its set is reported. An aggregate widens the set for its inner expression,
    /// so its fields are checked against a larger set than row-based fields. It also reports a
    /// message when the tables involved would need an unscalable join. The check is skipped if
    /// either Table or TableGraph is missing.
    /// </summary>
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateUsedFieldsAreReachable(ExpressionNode root, IValidationContext context)
    {
        if (context.Table is null || context.TableGraph is null)
        {
            yield break;
        }

        var stack = new Stack<(HashSet<Table> allowed, ExpressionNode node)>(new[]
        {
            (context.TableGraph.GetAvailableTablesForSimpleJoin(context.Table), root)
        });

        while (stack.Count > 0)
        {
            var (allowedTables, node) = stack.Pop();

            if (node is FieldReference field && !allowedTables.Contains(field.Field.Table))
            {
                yield return
                (
                    node,
                    new MessageDetails
                    (
                        ErrorMessageKeys.FieldNotReachable,
                        new Dictionary<string, string>
                        {
                            { "calculatedField", context.CalculatedField?.Display ?? "(unknown field)" },
                            { "uses", field.Field.Display }
                        }
                    )
                );
            }

            if (node is FunctionAggregateBy aggregateBy)
            {
                // The set is built from the tables referenced by every grouping and by the
                // aggregated expression, all read in the AggregateBy node's own scope. For
                // example, a grouping on a Case field plus an Event field in the expression gives
                // {Case, Event}.
                var tables = aggregateBy.Groupings
                    .SelectMany(x => ListReferencedTables(x, GetExpressionScope(aggregateBy)))
                    .Concat(ListReferencedTables(aggregateBy.Expression, GetExpressionScope(aggregateBy)))
                    .ToHashSet();

                if (context.TableGraph.RequiresUnscalableJoin(tables))
                {
                    // this is not going to be a performant query to run
                    
                    yield return
                    (
                        aggregateBy,
                        new MessageDetails
                        (
                            ErrorMessageKeys.GroupByCausesExplodingJoin,
                            new Dictionary<string, string>
                            {
                                { "tables", string.Join(", ", tables.Select(x => $"'{x.Id}'")) }
                            }
                        )
                    );
                }
                
                foreach (var grouping in aggregateBy.Groupings)
                {
                    // Groupings keep the outer allowed set, so their fields must be reachable from
                    // the calculated field's table.
                    stack.Push((allowedTables, grouping));
                }

                // The inner expression is checked only against the tables gathered above, not the
                // outer set. A field that ListReferencedTables pruned because its scope did not
                // overlap is therefore missing from the set and gets reported.
                stack.Push((tables, aggregateBy.Expression));
            }
            else if (node is Aggregate aggregate)
            {
                // Unlike AggregateBy, this set uses the inner expression's scope and is unioned
                // with the outer allowed set. The aggregated expression may therefore read both
                // outer tables and the tables it references itself.
                var tables = ListReferencedTables(aggregate.Expression, GetExpressionScope(aggregate.Expression))
                    .Union(allowedTables)
                    .ToHashSet();
                
                if (context.TableGraph.RequiresUnscalableJoin(tables))
                {
                    // this is not going to be a performant query to run
                    
                    yield return
                    (
                        aggregate,
                        new MessageDetails
                        (
                            ErrorMessageKeys.GroupByCausesExplodingJoin,
                            new Dictionary<string, string>
                            {
                                { "tables", string.Join(", ", tables.Select(x => $"'{x.Id}'")) }
                            }
                        )
                    );
                }
                
                stack.Push((tables, aggregate.Expression));
            }
            else
            {
                // Any other node passes its allowed set unchanged to all its children.
                foreach (var item in node.ListChildren())
                {
                    stack.Push((allowedTables, item));
                }
            }
        }
    }

    /// <summary>
    /// Each node's own scope must share at least one flag with the scope it sits in. The root sits
    /// in initialScope. A child sits in the scope declared on the parent's member holding it, or
    /// inherits the parent's context when that member has no attribute. A mismatch is reported, and
    /// the walk still continues into the node's children.
    /// </summary>
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateExpressionScope(ExpressionNode root, ExpressionScope initialScope)
    {
        var stack = new Stack<(ExpressionScope context, ExpressionNode node)>(new[]
        {
            (initialScope, root)
        });

        while (stack.Count > 0)
        {
            var (context, node) = stack.Pop();

            var nodeScope = node.GetExpressionScope();

            if ((context & nodeScope) == ExpressionScope.None)
            {
                yield return
                (
                    node,
                    new MessageDetails(nodeScope == ExpressionScope.RowBased
                        ? ErrorMessageKeys.DisallowedAggregationInRowBasedCalculation
                        : ErrorMessageKeys.DisallowedRowReferenceInAggregation,
                        new Dictionary<string, string>())
                );
            }

            foreach (var child in node.ListChildren())
            {
                // GetChildExpressionScope throws if the child is not held by any public field or
                // property of the parent. Every node returned by ListChildren must therefore be
                // exposed that way.
                stack.Push((node.GetChildExpressionScope(child) ?? context, child));
            }
        }
    }

    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateExpressionNodesIndividually(IEnumerable<ExpressionNode> expressionNodes, IValidationContext context)
    {
        // Per-node rules live in each node's own Validate; results are concatenated in list order.
        return expressionNodes.SelectMany(node => node.Validate(context));
    }

    /// <summary>
    /// The root is at depth 0, and a node reached at depth 10 is reported without descending
    /// further. A tree of at most ten levels passes. In a straight chain of eleven nodes, only the
    /// eleventh is reported, and only once. Each branch reaching depth 10 gives one message per
    /// node at that depth.
    /// </summary>
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateExpressionTreeDepth(ExpressionNode root)
    {
        var stack = new Stack<(ExpressionNode node, int depth)>(new[]
        {
            (root, 0)
        });

        while (stack.Count > 0)
        {
            var (node, depth) = stack.Pop();

            if (depth == 10)
            {
                yield return
                (
                    node,
                    new MessageDetails(
                        ErrorMessageKeys.MaximumExpressionTreeDepthExceeded,
                        new Dictionary<string, string>()
                        {
                            { "max", 10.ToString(CultureInfo.InvariantCulture) }
                        })
                );

                continue;
            }

            foreach (var child in node.ListChildren())
            {
                stack.Push((child, depth + 1));
            }
        }
    }

    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateExpressionTreeNodeCount(ExpressionNode root, IEnumerable<ExpressionNode> expressionNodes)
    {
        var count = expressionNodes.Count();

        // Exactly 200 nodes still passes; 201 yields one message on the root, carrying both the
        // count and the limit.
        if (count <= 200)
        {
            yield break;
        }

        yield return
        (
            root,
            new MessageDetails(
                ErrorMessageKeys.MaximumExpressionTreeSizeExceeded,
                new Dictionary<string, string>()
                {
                    { "count", count.ToString(CultureInfo.InvariantCulture) },
                    { "max", 200.ToString(CultureInfo.InvariantCulture) }
                })
        );
    }
    
    private static IEnumerable<(ExpressionNode ExpressionNode, MessageDetails Details)> ValidateExpressionTreeNodeIds(ExpressionNode root, IEnumerable<ExpressionNode> expressionNodes)
    {
        // Groups nodes by Id and ignores null ids. It drops any group made entirely of Aggregate
        // and FieldReference nodes, which may share an id. Then it takes the first remaining group
        // with more than one member. Two function nodes sharing an id give a count of 2 against 0
        // such nodes, so that group is reported. Only one duplicate group is ever reported, and it
        // is reported on the root.
        var group = expressionNodes
            .GroupBy(x => x.Id)
            .Where(g => g.Key is not null)
            .Where(g => g.Count() != (g.Count(n => n is Aggregate) + g.Count(n => n is FieldReference)))
            .FirstOrDefault(g => g.Count() > 1);

        if (group != null)
        {
            yield return
            (
                root,
                new MessageDetails
                (
                    ErrorMessageKeys.ExpressionNodesCannotShareIds,
                    new Dictionary<string, string>()
                    {
                        { "id", group.Key?.Value! }
                    }
                )
            );
        }

        // Every non-null id is checked as an identifier. Nodes without an id produce a null result
        // and are filtered out, and each failure becomes a message on its own node.
        var exceptions =
            from node in expressionNodes
            select (node, exception: node.Id?.Value.ValidateIdentifier(null))
            into pair
            where pair.exception is not null
            select pair;

        foreach (var (node, exception) in exceptions)
        {
            yield return (node, new MessageDetails(exception!.ErrorMessageKey, exception.ErrorDetails));
        }
    }

    /// <summary>
    /// Matches by reference only, either the value itself or an item of any generic enumerable it
    /// implements, so an equal but distinct instance is not a match. A value implementing several
    /// IEnumerable&lt;T&gt; interfaces is scanned once per interface.
    /// </summary>
    private static bool CheckValue<T>(object value, T instanceB)
    {
        if (ReferenceEquals(value, instanceB))
        {
            return true;
        }

        foreach (var @interface in value.GetType().GetInterfaces())
        {
            if (@interface is { IsGenericType: true } && @interface.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                var enumerable = value as IEnumerable ?? throw new InvalidOperationException();

                foreach (var item in enumerable)
                {
                    if (ReferenceEquals(item, instanceB))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Public instance fields are searched before public properties, and the first member whose
    /// value is the child, or contains it, wins. Children stored only in non-public members are not
    /// found, which makes GetChildExpressionScope throw.
    /// </summary>
    private static MemberInfo? GetMemberInfoFromInstance<TT, TU>(TT instanceA, TU instanceB)
    {
        foreach (var field in instanceA!.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            var value = field.GetValue(instanceA);
            if (value is not null && CheckValue(value, instanceB))
            {
                return field;
            }
        }

        foreach (var property in instanceA.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            var value = property.GetValue(instanceA);
            if (value is not null && CheckValue(value, instanceB))
            {
                return property;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the attribute from the runtime type, so every node type that can appear in a tree must
    /// carry ExpressionScopeAttribute or the checks throw.
    /// </summary>
    private static ExpressionScope GetExpressionScope(this ExpressionNode node)
    {
        var attribute = node.GetType().GetCustomAttribute<ExpressionScopeAttribute>()
            ?? throw new InvalidOperationException("ExpressionScopeAttribute not found");

        return attribute.Value;
    }

    /// <summary>
    /// A null result means the member holding the child declares no scope, and callers then keep
    /// the parent's context.
    /// </summary>
    private static ExpressionScope? GetChildExpressionScope(this ExpressionNode parent, ExpressionNode child)
    {
        var member = GetMemberInfoFromInstance(parent, child);

        if (member is null)
        {
            throw new InvalidOperationException("could not find child expression node in parent expression node");
        }

        var attribute = member.GetCustomAttribute<ExpressionScopeAttribute>();

        return attribute?.Value;
    }

    /// <summary>
    /// Collects the distinct tables of field references under root. The result is a HashSet exposed
    /// as a sequence, so each table appears once.
    /// </summary>
    internal static IEnumerable<Table> ListReferencedTables(ExpressionNode root, ExpressionScope scope)
    {
        var tables = new HashSet<Table>();
        var stack = new Stack<ExpressionNode>(new[] { root });

        while (stack.Count > 0)
        {
            var node = stack.Pop();

            // A node whose scope does not overlap the requested one is skipped together with its
            // whole subtree, so fields beneath it contribute no tables.
            if ((node.GetExpressionScope() & scope) == ExpressionScope.None)
            {
                continue;
            }

            if (node is FieldReference field)
            {
                tables.Add(field.Field.Table);
            }

            foreach (var child in node.ListChildren())
            {
                stack.Push(child);
            }
        }

        return tables;
    }
}
