/*
 * Builds one joined table source from a set of tables by walking a table graph outward from the
 * first table. The constructor does most of the work. It takes the minimal spanning tree of the
 * requested tables and swaps groups of them for materialized join tables. It then repeatedly
 * attaches each remaining table that is reachable through exactly one relation, recording an
 * ordered list of edges. Tables whose join fields do not exist are wrapped in inline CTEs that
 * carry a dummy constant column. Build turns the edges into a chain of joins, and
 * LookupColumnField resolves fields against the same table sources.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Given a TableGraph containing all needed tables and their dependencies, generate the join query.
/// </summary>
public class TableGraphJoinBuilder
{
    /// <summary>
    /// One join step: Table is the table being attached, Reference is the referencing field, and
    /// PrimaryKey is the field it points to. Either field may already be remapped onto a
    /// materialized join table.
    /// </summary>
    private record Edge(Table Table, ColumnField Reference, ColumnField PrimaryKey);

    /// <summary>
    /// Filled in the order tables are attached, which is also the order Build nests the joins.
    /// </summary>
    private readonly List<Edge> _edges;

    /// <summary>
    /// The table set after optimizations have run, where a materialized join table stands in for
    /// its base tables.
    /// </summary>
    private readonly List<Table> _usedOptimizedTables;

    /// <summary>
    /// The index events table if possible. Or any other Transition table.
    /// </summary>
    private readonly Table _mainTable;

    private readonly ColumnId _dummyColumn = new("__dummyColumn");

    /// <summary>
    /// Mapping from table to subquery
    /// </summary>
    private readonly Dictionary<Table, ITableSource> _tableSources;

    private readonly JoinType _joinType;

    /// <summary>
    /// Optimizations covering more original tables come first.
    /// </summary>
    private readonly List<OptimizationMaterializedJoin> _sortedOptimizations;

    public TableGraphJoinBuilder(
        ICollection<Table> tables,
        TableGraph tableGraph,
        JoinType joinType,
        List<OptimizationMaterializedJoin> optimizations
    )
    {
        if (tables.Count == 0)
            throw new InvalidOperationException("Cannot join 0 tables");

        _joinType = joinType;
        _sortedOptimizations = optimizations.OrderByDescending(o => o.Originals.Count).ToList();

        var firstTable = tables.First();

        // Only tables on this spanning tree take part in the join.
        var tablesMst = tableGraph.TablesMinimalSpanningTree(tables.ToHashSet());

        _usedOptimizedTables = OptimizeInOrder(tablesMst).ToList();

        var sourceToOptimizedTable = CreateSourceToOptimizedMapping();
        // If the first table was absorbed into a materialized join, that join table becomes the
        // main table.
        _mainTable = sourceToOptimizedTable[firstTable];

        _edges = [];

        // Maps each original table already in the graph to the (possibly materialized) table that
        // represents it.
        var originalTablesInGraph = OriginalTables(_mainTable).ToDictionary(table => table, _ => _mainTable);

        var remainingTables = _usedOptimizedTables.Where(t => t != _mainTable).ToHashSet();
        while (remainingTables.Count > 0)
        {
            // Relations are gathered from every original table already connected, so the set grows
            // each round as tables are attached.
            var tableRelations = originalTablesInGraph
                .Keys.SelectMany(tableGraph.Edges)
                .Where(e => tablesMst.Contains(e.Table))
                .ToList();

            foreach (var table in remainingTables)
            {
                var possibleRelationsInGraph = tableRelations
                    .Where(r => sourceToOptimizedTable[r.Table] == table)
                    .Where(r => !originalTablesInGraph.ContainsKey(r.Table))
                    .ToList();

                // A table is attached only when exactly one relation leads to it. With zero or
                // several candidates it waits for a later round.
                if (possibleRelationsInGraph.SingleOrDefault() is { } pathElement)
                {
                    ColumnField referenceField = pathElement.Relation.RefField;
                    referenceField = FieldFromOptimizedJoinTable(
                        referenceField,
                        table,
                        originalTablesInGraph.TryGetValue(referenceField.Table),
                        sourceToOptimizedTable[referenceField.Table]);

                    // The primary key is the field the relation's reference field points to,
                    // remapped like the reference field.
                    var primaryKey = pathElement.Relation.RefField.Reference;
                    primaryKey = FieldFromOptimizedJoinTable(
                        primaryKey,
                        table,
                        originalTablesInGraph.TryGetValue(primaryKey.Table),
                        sourceToOptimizedTable[primaryKey.Table]);

                    _edges.Add(new Edge(table, referenceField, primaryKey));
                    remainingTables.Remove(table);

                    foreach (var t in OriginalTables(table))
                    {
                        originalTablesInGraph[t] = table;
                    }
                }
            }
        }

        _tableSources = InitializeTableSources();
    }

    /// <summary>
    /// Redirects a field onto the table that will actually appear in the query. If the field's
    /// original table is already represented by a different table, that table's column is used.
    /// Otherwise, if the field belongs to a base table of the optimized table being attached, the
    /// optimized table's column is used. Otherwise the field is returned unchanged.
    /// </summary>
    private static ColumnField FieldFromOptimizedJoinTable(
        ColumnField input,
        Table optimizedTable,
        Table? originalTableInGraph,
        Table sourceToOptimizedTable)
    {
        if (originalTableInGraph is { } tableInGraph && tableInGraph != input.Table)
        {
            return tableInGraph.TryGetColumnField(input) ?? throw new InvalidOperationException("expected field not found");
        }

        if (input.Table != optimizedTable && sourceToOptimizedTable == optimizedTable)
        {
            return optimizedTable.TryGetColumnField(input) ?? throw new InvalidOperationException("expected field not found");
        }
        return input;
    }

    /// <summary>
    /// A materialized join table yields its base tables; any other table yields itself.
    /// </summary>
    private static IEnumerable<Table> OriginalTables(Table input)
    {
        if (input is MaterializedJoinTable mt)
        {
            foreach (var t in mt.BaseTables)
                yield return t;
        }
        else
        {
            yield return input;
        }
    }

    /// <summary>
    /// The configured join type applies unless the reference is on a transitions table, or goes
    /// from an event log table to a union part table. Both of those cases force an inner join.
    /// </summary>
    private JoinType DetermineJoinType(ColumnField refField, ColumnField primarykey)
    {
        var joinType =
            refField.Table.IsEventLogTable && primarykey.Table.IsUnionPartTable ? JoinType.Inner : _joinType;
        if (refField.Table.IsTransitionsTable)
            joinType = JoinType.Inner;
        return joinType;
    }

    /// <summary>
    /// Maps every original table to the optimized table it ends up in; tables left unoptimized map
    /// to themselves.
    /// </summary>
    private Dictionary<Table, Table> CreateSourceToOptimizedMapping()
    {
        var dictionary = new Dictionary<Table, Table>();
        foreach (var table in _usedOptimizedTables)
        foreach(var subtable in OriginalTables(table))
            dictionary[subtable] = table;
        return dictionary;
    }

    /// <summary>
    /// Each optimization receives the output of the previous one together with the untouched input
    /// set.
    /// </summary>
    private ISet<Table> OptimizeInOrder(ISet<Table> input)
    {
        var tables = input;
        foreach (var optimization in _sortedOptimizations)
        {
            tables = optimization.OptimizeTables(tables, input);
        }

        return tables;
    }

    /// <summary>
    /// Each table should be present exactly once. Including a table twice is an acceptable error, which should yield a
    /// wrong query.
    /// </summary>
    private ITableSource GetTableSource(Table table, int index)
    {
        /*
         * SELECT e.CaseID, e.Timestamp
         * FROM EventsTable e
         * LEFT JOIN ......... ON e.c.id = o.id
         */

        if (_edges.Any(pe => !pe.Reference.Exists && pe.Reference.Table == table || (pe.PrimaryKey is { Exists: false, Table: var t } && t == table)))
        {
            // A table with a missing join field is selected with all its columns plus a constant
            // dummy column. The constant is UnusedRowValue minus index, so index 0 gives
            // UnusedRowValue and index 2 gives UnusedRowValue − 2. This keeps the values distinct
            // per table.
            return new InlineCommonTableExpression(
                new CteAlias(QueryConstants.ReservedName("Join:" + table.Fqn)),
                new SelectClause(
                    null,
                    [
                        new ColumnStar(),
                        new ColumnExpression(new ConstantInteger(SpecialPrimaryKeyValues.UnusedRowValue - index), new ColumnAlias(_dummyColumn)),
                    ],
                    new From(new TableName(table.Fqn)),
                    null
                )
            );
        }

        return new TableName(table.Fqn);
    }

    private Dictionary<Table, ITableSource> InitializeTableSources()
    {
        // An edge's position is its index for the dummy value. A table appearing in two edges
        // would make ToDictionary throw.
        var tableSources = _edges
            .Select((subTable, index) => new KeyValuePair<Table, ITableSource>(subTable.Table, GetTableSource(subTable.Table, index)))
            .ToDictionary();

        // The main table takes the next free index, so its dummy value differs from every edge's.
        tableSources[_mainTable] = GetTableSource(_mainTable, tableSources.Count);

        return tableSources;
    }

    public ITableSource Build()
    {
        // The main table is the leftmost source. Each edge wraps the current source in another
        // join.
        ITableSource src = _tableSources[_mainTable];

        foreach (var (table, refField, primaryKey) in _edges)
        {
            /*
                * {Src} => refField(8) == primaryKey(0). Join {Destination} ON
                * {Src} => refField(2) == primaryKey(7). Join {Destination} ON
                * {Src} => refField(0) == primaryKey(6). Join {Destination} ON
                */

            var c2 = GetColumnReferenceForJoin(refField);
            var c1 = GetColumnReferenceForJoin(primaryKey);
            IBooleanExpression onCondition = new BooleanOperatorEqual(c1, c2);
            // When either side's field does not exist, the added 0 = 1 makes the condition never
            // hold, so no joined row matches.
            if (!refField.Exists || !primaryKey.Exists)
            {
                onCondition = new AndNode(
                [
                    onCondition,
                    new BooleanOperatorEqual(new ConstantInteger(0), new ConstantInteger(1))
                ]);
            }

            src = new TableSourceJoin(src, _tableSources[table], DetermineJoinType(refField, primaryKey), onCondition);
        }

        return src;
    }

    /// <summary>
    /// For a CTE source, a missing field is compared through the dummy column instead of its own
    /// column.
    /// </summary>
    private IExpression GetColumnReferenceForJoin(ColumnField f)
    {
        return _tableSources[f.Table] switch
        {
            InlineCommonTableExpression cte => new CteColumnReference(cte.Alias, f.Exists ? f.Column : _dummyColumn),
            TableName => NonNullFields.ColumnReferenceOrConstantNull(f),
            _ => throw new NotImplementedException($"Unexpected ITableSource type {_tableSources[f.Table].GetType()} for field {f.Id}"),
        };
    }

    /// <summary>
    /// Sources are scanned in dictionary order and the first table that knows the field wins. A
    /// table without an AST expression for the field is skipped in favour of later tables, unless
    /// its source is a CTE.
    /// </summary>
    public IExpression LookupColumnField(ColumnField field)
    {
        foreach (var (table, source) in _tableSources)
        {
            if (table.TryGetColumnField(field) is not { } realField)
                continue;

            if (source is InlineCommonTableExpression cte)
                return new CteColumnReference(cte.Alias, realField.Column.Value);
            if (table.TryGetFieldAstExpression(realField) is { } expression)
                return expression;
        }

        throw new InvalidOperationException($"Unknown field '{field.DebugName}' referenced");
    }
}
