/*
 * Rewrites a query syntax tree into a form one SQL target can render, in three phases run by
 * Transform: generic rewrites, the subclass's TransformToTarget, then parameter naming. The
 * generic phase turns inline CTEs into With clauses and hoists nested With lists up to the
 * enclosing node. It then adds implicit column aliases, expands select-star over CTEs, and passes
 * passthrough-CTE inlining to TransformRepeat. Next it strips the implicit aliases again and
 * passes constant and boolean simplification to TransformRepeat. Parameter naming gives equal
 * parameter values one shared name built by the subclass's FormatParameterName.
 */
using System.Text.RegularExpressions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

public abstract partial class SqlTargetTransformerServiceBase : ISqlTargetTransformerService
{
    /// <summary>
    /// Checks each named parameter's name in TransformParameters before it is renamed;
    /// NonBacktracking keeps matching time linear in the name length.
    /// </summary>
    [GeneratedRegex("^[a-zA-Z0-9_]+$", RegexOptions.NonBacktracking)]
    private static partial Regex AlphaNumericWithUnderscoresRegex();

    /// <summary>
    /// Returns a copy of the node with its With clause swapped; FlattenCtes passes null to strip a
    /// With. Only SELECT, UNION and INSERT nodes are handled; any other ICteCapable throws.
    /// </summary>
    public static ICteCapable ReplaceWiths(ICteCapable node, With with)
    {
        return node switch
        {
            SelectClause selectClause => selectClause with { With = with },
            UnionList unionList => unionList with { With = with },
            Insert insert => insert with { With = with },
            _ => throw new NotImplementedException($"Cannot flatten CTE across {node.GetType().Name}")
        };
    }

    /// <summary>
    /// The phases run in a fixed order, so the target transform sees flattened CTEs and simplified
    /// expressions, and parameter naming sees the target's output. The final cast throws if a phase
    /// returns a node that is not a T.
    /// </summary>
    public T Transform<T>(T root) where T : INode
    {
        return (T)TransformParameters(TransformToTarget(TransformGeneric(root)));
    }

    protected abstract INode TransformToTarget(INode root);

    /// <summary>
    /// Receives a running index that grows only for distinct parameters, and a null name when the
    /// parameter was unnamed.
    /// </summary>
    protected abstract string FormatParameterName(int index, string name);

    /// <summary>
    /// Implicit aliases are added first because ExpandSelectStarColumns and CanInlineCte only
    /// accept CTE columns that all carry aliases. The aliases are removed once collapsing is done.
    /// </summary>
    private static INode TransformGeneric(INode root)
    {
        return FlattenCtes(root)
            .Transform<INode, ColumnExpression>(ce =>
            {
                // assign implicit alias to simple column references
                if (ce.Alias is null && ce.Expression is ColumnReference cr)
                {
                    // The alias is the last dotted segment, so "orders.amount" gets alias "amount"
                    // and "amount" keeps its whole name.
                    return new ColumnExpression(cr, new ColumnAlias(cr.Value.Split('.').Last()));
                }

                return ce;
            })
            .Transform<INode, SelectClause>(sc => ExpandSelectStarColumns(sc))
            .TransformRepeat<INode, SelectClause>(sc => CollapsePassthroughSelects(sc))
            .Transform<INode, ColumnExpression>(ce =>
            {
                // remove implicit aliases
                if (ce.Expression is ColumnReference cr && ce.Alias?.Value == cr.Value.Split('.').Last())
                    return new ColumnExpression(cr, null);

                return ce;
            })
            .TransformRepeat<INode, INode>(n => SimplifyQuery(n));
    }

    /// <summary>
    /// Counts as simple when the column is a plain column reference, a cast of one, or a literal
    /// constant; ColumnStar and computed expressions do not.
    /// </summary>
    private static bool IsSimpleColumnExpression(IColumn column)
    {
        return column is ColumnExpression { Expression: ColumnReference or Cast { Argument: ColumnReference } or ConstantDateTime or ConstantDouble or ConstantFalse or ConstantInteger or ConstantNull or ConstantText or ConstantTrue };
    }

    /// <summary>
    /// Accepts plain table names and aliases, and join trees whose leaves and joins are all simple.
    /// A null source hits the discard arm and gives false.
    /// </summary>
    private static bool IsSimpleTableSource(ITableSource source, With? withClause)
    {
        return source switch
        {
            SchemaLevelResource or TableName or TableAlias or TableNameWithAlias => true,
            TableSourceJoin join => IsSimpleTableSource(join.Lhs, withClause) && IsSimpleTableSource(join.Rhs, withClause) && IsSimpleJoin(join, withClause),
            _ => false,
        };
    }

    /// <summary>
    /// Collapsing merges a CTE's Where into the enclosing select's Where, which on the
    /// null-extended side of an outer join would drop rows the join keeps. So that side must not
    /// alias a filtered CTE. A JoinType not listed here throws from the switch.
    /// </summary>
    private static bool IsSimpleJoin(TableSourceJoin source, With? withClause)
    {
        return source.JoinType switch
        {
            JoinType.Inner => true,
            JoinType.LeftOuter => !CheckAliasHasWhereClause(source.Rhs, withClause),
            JoinType.RightOuter => !CheckAliasHasWhereClause(source.Lhs, withClause),
            JoinType.FullOuter => !CheckAliasHasWhereClause(source.Rhs, withClause) && !CheckAliasHasWhereClause(source.Lhs, withClause),
        };
    }

    /// <summary>
    /// Looks only at a TableAlias naming a CTE, and counts a Where anywhere inside that CTE, nested
    /// ones included. Any other source, or an alias with no matching CTE, gives false.
    /// </summary>
    private static bool CheckAliasHasWhereClause(ITableSource source, With? withClause)
    {
        if (source is TableAlias alias)
        {
            var cte = FindCte(withClause, alias);
            if (cte is null) return false;

            return cte.Collect<Where>().Any();
        } 

        return false;
    }

    /// <summary>
    /// Matches by identifier text and returns the first match, or null when none matches.
    /// </summary>
    private static CommonTableExpression FindCte(With withClause, TableAlias alias)
    {
        return withClause.CommonTableExpressions.FirstOrDefault(x => x.Identifier.Value == alias.Value);
    }

    // specific case handling select * selects
    private static SelectClause ExpandSelectStarColumns(SelectClause sc)
    {
        // Only handles the exact shape SELECT * FROM alias; anything else passes through
        // unchanged.
        if (sc.Columns.Count != 1 || sc.Columns.Single() is not ColumnStar ||
            sc.From?.TableSource is not TableAlias ta)
            return sc;

        // SingleOrDefault throws if two CTEs in this With share the alias's name.
        var cte = sc.With?.CommonTableExpressions.Where(w => w.Identifier.Value == ta.Value).SingleOrDefault();
        // Expansion needs every CTE column to be an aliased ColumnExpression, since the aliases
        // become the new column names.
        if (cte?.SelectClause is not SelectClause selSelectClause ||
            !selSelectClause.Columns.All(c => c is ColumnExpression { Alias: not null }))
            return sc;

        // Example: SELECT * FROM c, with c defined as SELECT t.x AS x, 1 AS y, becomes SELECT c.x
        // AS x, c.y AS y FROM c.
        return new SelectClause(
            sc.Distinct,
            selSelectClause.Columns.OfType<ColumnExpression>().Select(ce => new ColumnExpression(new ColumnReference(cte.Identifier.Value + "." + ce.Alias!.Value),
                ce.Alias)).ToList(),
            sc.From,
            sc.Where,
            sc.GroupBy,
            sc.With,
            sc.OrderBy,
            sc.Limit);
    }

    /// <summary>
    /// A CTE can be inlined when its body is a plain SELECT of simple aliased columns over a simple
    /// source. It must also have no DISTINCT, GROUP BY, ORDER BY or LIMIT, have exactly one From
    /// using it, and share no source names with that From.
    /// </summary>
    private static bool CanInlineCte(SelectClause root, CommonTableExpression cte)
    {
        if (root.With == null) return false; // trivial rejection case

        if (cte.SelectClause is SelectClause sc &&
            sc.Distinct == null &&
            sc.Columns.All(c => IsSimpleColumnExpression(c) && c is ColumnExpression { Alias: not null }) &&
            IsSimpleTableSource(sc.From?.TableSource, root.With) &&
            sc.GroupBy == null && sc.OrderBy == null && sc.Limit == null)
        {
        }
        else
        {
            return false;
        }

        // The CTE is dropped from the With first, so its own body is not counted among the From
        // nodes that use it.
        var rewritten = root with
        {
             With = new With(
                root.With.CommonTableExpressions
                .Except([cte])
                .ToList())
        };
        
        // Any TableAlias inside a From counts as a use, including ones nested in joins.
        var uses = rewritten
            .Collect<From>()
            .Where(from => from.Collect<TableAlias>().Any(alias => alias.Value == cte.Identifier.Value))
            .ToList();
        // Inlining is allowed only when exactly one From uses the CTE. An unreferenced CTE is
        // left in place.
        if (uses.Count != 1 || 
            !IsSimpleTableSource(uses.Single().TableSource, root.With)
            )
            return false;

        // Gathers the alias and schema-level resource names in a From; a null From yields an empty
        // set.
        var getSelectReferences = new Func<From?, HashSet<string>>(from =>
        {
            var collections = from?.Collect<TableAlias, SchemaLevelResource>()
                ?? new NodeExtensions.TypeCollections<TableAlias, SchemaLevelResource>(Enumerable.Empty<TableAlias>(), Enumerable.Empty<SchemaLevelResource>());
            return collections.T1Collection.Select(t => t.Value).Concat(collections.T2Collection.Select(t => t.Value)).ToHashSet();
        });
        
        var originalReferences = getSelectReferences(uses.Single());
        var cteReferences = getSelectReferences(sc.From);
        // Example: if the CTE reads FROM t and its use site is FROM c JOIN t, both contain t, so
        // inlining would repeat t in one FROM and the CTE is kept.
        if (cteReferences.Intersect(originalReferences).Any())
        {
            return false;
        }

        // no intersection between original and cte references

        return true;
    }

    /// <summary>
    /// Inlines at most one CTE per call, the first that CanInlineCte accepts, and TransformRepeat
    /// in TransformGeneric repeats the call. A tree holding any ColumnStar is left alone, since its
    /// columns cannot be mapped through the CTE. The rewrite drops the CTE and replaces "cte.col"
    /// references with the CTE's expression for col. It ANDs the CTE's Where into each select
    /// reading from it and puts the CTE's source in place of the alias.
    /// </summary>
    private static INode CollapsePassthroughSelects(SelectClause root)
    {
        if (root.Collect<ColumnStar>().Any())
            return root;

        if (root.With == null) return root;

        var inlineableWith = root.With.CommonTableExpressions.FirstOrDefault(cte => CanInlineCte(root, cte));
        if (inlineableWith?.SelectClause is not SelectClause select) {
            return root;
        }

        // rewrite columns and table sources
        return ReplaceWiths(root, new With([.. root.With.CommonTableExpressions.Except([inlineableWith])]))
        .Transform<ICteCapable, ColumnReference>(id =>
        {
            // Only two-part references whose prefix is the CTE name are mapped. Single throws when
            // no CTE column, or more than one, carries that alias.
            var idParts = id.Value.Split('.');
            if (idParts.Length != 2 || idParts[0] != inlineableWith.Identifier.Value)
                return id;

            var columns = select.Columns.OfType<ColumnExpression>().Where(c => c.Alias?.Value == idParts[1]);
            return columns.Single().Expression;
        })
        .Transform<ICteCapable, SelectClause>(innerSelect =>
        {
            // Only selects whose From mentions the inlined CTE receive its filter; when neither
            // side has a Where nothing changes.
            if (innerSelect.From == null || !innerSelect.From.Collect<TableAlias>().Any(ta => ta.Value == inlineableWith.Identifier.Value))
                return innerSelect;

            if (select.Where == null && innerSelect.Where == null)
                return innerSelect;

            // Null conditions are filtered out, so a single remaining condition becomes a
            // one-element AND, which TransformAndNode later unwraps.
            return innerSelect with
            {
                Where = new Where(
                new AndNode(
                    new[] { select.Where?.Condition, innerSelect.Where?.Condition }
                        .OfType<IBooleanExpression>()
                        .ToList()))
            };
        })
        .Transform<ICteCapable, TableAlias>(ta => ta.Value == inlineableWith.Identifier.Value && select.From != null ? select.From.TableSource : ta);
    }

    /// <summary>
    /// Joins both lists, skipping a null list, and keeps the first CTE for each identifier.
    /// </summary>
    private static List<CommonTableExpression> UniqueCtes(IEnumerable<CommonTableExpression> lhs, IEnumerable<CommonTableExpression> rhs)
    {
        var allCtes = new[] { lhs, rhs }
            .OfType<IEnumerable<CommonTableExpression>>() // filter nulls
            .SelectMany(x => x) // flatten lists
            .DistinctBy(cte => cte.Identifier) // remove duplicates
            .ToList();
        if (allCtes.Count != allCtes.DistinctBy(w => w.SelectClause).Count())
        {
            throw new System.InvalidOperationException("Detected CTEs with same identifier but different definition (select clause):\n" +
                                                       String.Join("\n---\n", allCtes.Select(r => r.DebugString())));
        }

        return allCtes;
    }

    /// <summary>
    /// First gives each inline CTE a name that is unique per Guid. Then each CTE-capable node gets
    /// the inline CTEs below it as With entries, and nested With lists are pulled up to the
    /// enclosing node. Last, CTE column references become plain "alias.column" references.
    /// </summary>
    private static INode FlattenCtes(INode root)
    {
        // rename query aliases, to only unique aliases, based on where they are originally sourced from
        var cteAliases = root
            .Collect<InlineCommonTableExpression>()
            .DistinctBy(cte => cte.Alias.Guid)
            .GroupBy(cte => cte.Alias.Value)
            .SelectMany(cteg =>
            {
                // Example: two distinct CTEs both aliased "x" become "x:0" and "x:1"; a lone CTE
                // keeps its name, and a null alias becomes "".
                if (cteg.Count() != 1) return cteg.Select((cte, idx) => (cte.Alias.Guid, $"{cte.Alias.Value}:{idx}"));
                return [(cteg.Single().Alias.Guid, cteg.Single().Alias.Value ?? "")];
            })
            .ToDictionary(x => x.Guid, x => new TableAlias(x.Item2));

        // Every CTE column reference must point at an inline CTE found above; otherwise flattening
        // stops with an error.
        var missingCteRef = root.Collect<CteColumnReference>().FirstOrDefault(ccr => !cteAliases.ContainsKey(ccr.CteAlias.Guid));
        if (missingCteRef != null) {
            throw new InvalidOperationException($"{nameof(CteColumnReference)} '{missingCteRef.Column.Value}' to non-existing CTE '{missingCteRef.CteAlias.Value}'");
        } 

        return root
            .Transform<INode, ICteCapable>(node =>
            {
                // Collect searches the whole subtree, so a node gathers the inline CTEs of its
                // nested selects too, each Guid only once.
                var explicitCtes = node.Collect<InlineCommonTableExpression>()
                    .DistinctBy(cte => cte.Alias.Guid)
                    .Select(cte => new CommonTableExpression(cteAliases[cte.Alias.Guid], cte.Select))
                    .ToList();
                if (!explicitCtes.Any()) return node;

                var updatedNode = node.Transform<ICteCapable, InlineCommonTableExpression>(cte => cteAliases[cte.Alias.Guid]);
                return ReplaceWiths(updatedNode, new With(UniqueCtes(explicitCtes, updatedNode.With?.CommonTableExpressions)));
            })
            // collect With defined across from and join, and all with clauses
            .Transform<INode, ICteCapable>(node =>
            {
                // Every With below this node is merged into its own, duplicates dropped by
                // identifier. The With lists inside the hoisted CTE bodies and in the nested nodes
                // are then cleared.
                var decedentCtes = node.Collect<ICteCapable>()
                    .Where(inner => !ReferenceEquals(inner, node) && inner.With != null)
                    .SelectMany(inner => inner.With!.CommonTableExpressions)
                    .ToList();
                if (!decedentCtes.Any()) return node;

                var childCtes = UniqueCtes(decedentCtes, node.With?.CommonTableExpressions)
                    .Select(cte => cte.Transform<CommonTableExpression, ICteCapable>(inner => ReplaceWiths(inner, null!)))
                    .ToList();

                var pulled = node.Transform<ICteCapable, ICteCapable>(inner => ReplaceWiths(inner, null!));
                return ReplaceWiths(pulled, new With(childCtes));
            })
            .Transform<INode, CteColumnReference>(cr => new ColumnReference(cteAliases[cr.CteAlias.Guid].Value + "." + cr.Column.Value));
    }

    /// <summary>
    /// Each call applies one local rewrite per node; TransformRepeat in TransformGeneric reapplies
    /// it until the nested cases settle.
    /// </summary>
    private static INode SimplifyQuery(INode root)
    {
        // (A OR TRUE) -> TRUE, etc.
        return root.Transform<INode, INode>(n => n switch
        {
            AndNode andNode => TransformAndNode(andNode),
            OrNode orNode => TransformOrNode(orNode),
            Not not => TransformNot(not),
            IfNode ifNode => TransformIfNode(ifNode),
            Cast cast => TransformCastNode(cast),
            Coalesce coalesce => coalesce.Arguments.Count == 1 ? coalesce.Arguments.First() : coalesce,
            InOperator inOperator => TransformInOperator(inOperator),
            ExpressionBooleanOperator op => TransformBooleanOperator(op),
            _ => n
        });
    }

    /// <summary>
    /// Rules apply in order, and each call makes at most one kind of change. Example: AND(A, TRUE,
    /// AND(B, C)) first becomes AND(A, AND(B, C)); the next pass flattens it to AND(A, B, C).
    /// </summary>
    internal static IBooleanExpression TransformAndNode(AndNode andNode)
    {
        if (andNode.Nodes.Any(n => n is ConstantFalse))
        {
            return new ConstantFalse();
        }

        var notTrueNodes = andNode.Nodes.Where(n => n is not ConstantTrue).ToList();

        if (notTrueNodes.Count == 0)
        {
            return new ConstantTrue();
        }
        
        if (notTrueNodes.Count == 1)
        {
            return notTrueNodes.First();
        }

        if (notTrueNodes.Count < andNode.Nodes.Count)
        {
            return new AndNode(notTrueNodes);
        }

        if (andNode.Nodes.OfType<AndNode>().Any())
        {
            return new AndNode(andNode.Nodes.SelectMany(n => n is AndNode andNode ? andNode.Nodes : [n]).ToList());
        }

        return andNode;
    }

    /// <summary>
    /// Mirrors TransformAndNode with TRUE and FALSE swapped: any TRUE wins, FALSE operands drop,
    /// and nested ORs flatten only when nothing was dropped.
    /// </summary>
    internal static IBooleanExpression TransformOrNode(OrNode orNode)
    {
        if (orNode.Nodes.Any(n => n is ConstantTrue))
        {
            return new ConstantTrue();
        }

        // remove FALSE subquery
        var notFalseNodes = orNode.Nodes.Where(n => n is not ConstantFalse).ToList();

        // just FALSE subqueries
        if (notFalseNodes.Count == 0)
        {
            return new ConstantFalse();
        }

        // single subquery
        if (notFalseNodes.Count == 1)
        {
            return notFalseNodes.First();
        }

        // some FALSE subqueries were removed
        if (notFalseNodes.Count < orNode.Nodes.Count)
        {
            return new OrNode(notFalseNodes);
        }

        // melding OR ( A , OR ( B, C )) -> A OR B OR C
        if (orNode.Nodes.OfType<OrNode>().Any()) {
            return new OrNode(orNode.Nodes.SelectMany(n => n is OrNode orNode ? orNode.Nodes : [n]).ToList());
        }

        return orNode;
    }

    /// <summary>
    /// Removes one negation level per call, so NOT NOT NOT A takes two passes to become NOT A.
    /// </summary>
    internal static IBooleanExpression TransformNot(Not not)
    {
        if (not.Operand is ConstantTrue)
        {
            return new ConstantFalse();
        }

        if (not.Operand is ConstantFalse)
        {
            return new ConstantTrue();
        }

        // NOT NOT A -> A
        if (not.Operand is Not innerNot)
        {
            return innerNot.Operand;
        }

        return not;
    }

    /// <summary>
    /// Picks a branch only when the condition is already a constant; a simplified condition from an
    /// earlier pass lets a later pass resolve it.
    /// </summary>
    internal static IExpression TransformIfNode(IfNode n)
    {
        if (n.Condition is ConstantTrue)
            return n.TrueValue;

        if (n.Condition is ConstantFalse)
            return n.FalseValue;

        return n;
    }

    // T in (null)
    internal static InOperator TransformInOperator(InOperator inOperator)
    {
        // A named parameter holding null is replaced by a literal null here, so
        // TransformParameters never turns it into a parameter.
        if (inOperator.Operand is NamedParameterValue { Constant: null })
            return inOperator with
            {
                Operand = new ConstantNull()
            };

        return inOperator;
    }

    // T = null
    internal static ExpressionBooleanOperator TransformBooleanOperator(ExpressionBooleanOperator op)
    {
        // Either side holding a null-valued named parameter becomes a literal null. The reference
        // comparison below tells whether anything was replaced, so an unchanged operator is
        // returned as is.
        var lhs = op.Lhs as NamedParameterValue is { Constant: null } ? new ConstantNull() : op.Lhs;
        var rhs = op.Rhs as NamedParameterValue is { Constant: null } ? new ConstantNull() : op.Rhs;

        if (lhs != op.Lhs || rhs != op.Rhs)
        {
            return op with
            {
                Lhs = lhs,
                Rhs = rhs
            };
        }

        return op;
    }

    /// <summary>
    /// Merges two directly nested casts to the same result type, so CAST(CAST(x AS int) AS int)
    /// becomes CAST(x AS int); casts to different types stay.
    /// </summary>
    internal static Cast TransformCastNode(Cast cast)
    {
        return cast switch
        {
            { ResultType: var outerType, Argument: Cast innerCast } when innerCast is { ResultType: var innerType, Argument: { } arg } && outerType.Equals(innerType) =>
                new Cast(arg, cast.ResultType),
            _ => cast,
        };
    }

    /// <summary>
    /// Being a record gives value equality, so two parameters with the same name, type and value
    /// map to one dictionary key.
    /// </summary>
    private sealed record NamedParameterDiscriminator(string Name, INodeDataType Type, object? Value);

    /// <summary>
    /// Walks the tree in the order Transform visits it. Each distinct name, type and value
    /// combination gets the next index and a formatted name, and later repeats point back to it.
    /// </summary>
    private INode TransformParameters(INode root)
    {
        var index = 0;
        var parameters = new Dictionary<NamedParameterDiscriminator, NamedParameterReference>();

        var transformedRoot = root.Transform<INode, IParameter>(p =>
        {
            // short circuit for anything that is not a parameter value
            if (p is not ParameterValue and not NamedParameterValue)
            {
                return p;
            }

            var toCheckParameterValue = p as ParameterValue;

            // Only named parameters are checked; unnamed ParameterValue nodes have no name to
            // validate.
            if (p is NamedParameterValue possibleCheckedValue && !AlphaNumericWithUnderscoresRegex().IsMatch(possibleCheckedValue.Name))
            {
                throw new NotSupportedException("Only letters, numbers, and underscores are allowed in base parameter names, but got: '"
                                                + possibleCheckedValue.Name + "'");
            }

            // fallback to NamedParameterValue with an empty name
            var unnamedToNamedParamFallback = p as NamedParameterValue
                ?? new NamedParameterValue(string.Empty, toCheckParameterValue!.Constant, toCheckParameterValue.Type);

            // Unnamed parameters all get the empty name, so two of them with equal type and value
            // share one slot.
            var discriminator = new NamedParameterDiscriminator(unnamedToNamedParamFallback.Name,
                unnamedToNamedParamFallback.Type, unnamedToNamedParamFallback.Constant);

            if (parameters.TryGetValue(discriminator, out var ret))
            {
                return ret;
            }
            
            // The first occurrence stays a NamedParameterValue carrying the value under its new
            // name, while later matches return a NamedParameterReference to that name.
            unnamedToNamedParamFallback = new NamedParameterValue(FormatParameterName(index++, string.IsNullOrEmpty(unnamedToNamedParamFallback.Name) ? null! : unnamedToNamedParamFallback.Name), unnamedToNamedParamFallback.Constant, unnamedToNamedParamFallback.Type);
            parameters[discriminator] = new NamedParameterReference(unnamedToNamedParamFallback.Name);

            return unnamedToNamedParamFallback;
        });

        return transformedRoot;
    }
}
