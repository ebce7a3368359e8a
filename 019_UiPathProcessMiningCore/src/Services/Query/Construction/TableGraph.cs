/*
 * Models the tables of a process app data model as an undirected graph whose edges come from
 * foreign keys. Each key is stored twice: as ManyToOne from the referencing table and as OneToMany
 * from the referenced one. The constructor builds this adjacency list over non-deleted tables and,
 * when there is more than one, rejects models whose tables are not all connected or that contain a
 * cycle, so later breadth-first searches can treat the graph as a tree. GetPath derives the single
 * path between two tables from a parent lookup, and most other members build on it. They detect a
 * ManyToOne step followed by a OneToMany step (an unscalable join), collect the minimal subtree
 * spanning a set of tables, pick a query's primary table, score complexity and list tables that
 * may still be added to a query.
 */
using System.Text.RegularExpressions;
using OneOf;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class TableGraph
{
    /// <summary>
    /// Keys are the non-deleted tables; each value lists neighbouring tables with the relationship
    /// as seen from the key's side. A table with no foreign keys in or out has an empty list, which
    /// several methods use to skip it.
    /// </summary>
    private readonly Dictionary<Table, List<PathElement>> _adjList;
    
    /// <summary>
    /// With no tables both connectivity checks in the main constructor pass trivially.
    /// </summary>
    public TableGraph() : this(new HashSet<Table>())
    {
    }

    public TableGraph(ISet<Table> tables)
    {
        // Taken from all given tables, deleted ones included, unlike the adjacency list.
        InputEventTables = tables.OfType<EventsTable>().ToHashSet();
        _adjList = tables
           .Where(t => !t.IsDeletedFromDataModel)
           .ToDictionary(t => t, _ => new List<PathElement>());
       
        // For table A referencing table B, A gets a ManyToOne entry to B and B gets a OneToMany
        // entry back to A.
        foreach (var reference in tables.SelectMany(table => table.ForeignKeys))
        {
            _adjList[reference.Table].Add(new PathElement(reference.Reference.Table, new TableRelationships(reference, RelationshipType.ManyToOne)));
            _adjList[reference.Reference.Table].Add(new PathElement(reference.Table, new TableRelationships(reference, RelationshipType.OneToMany)));
        }

        var nrCurrentNonDeletedTables = tables.Count(t => !t.IsDeletedFromDataModel);
        // One table needs no edges, and zero tables make both counts zero, so neither throws.
        // Otherwise every non-deleted table must have at least one edge. Two separate components
        // can still pass this, so the full search below follows.
        if (nrCurrentNonDeletedTables != 1 && _adjList.Count(t => t.Value.Count > 0) != nrCurrentNonDeletedTables)
            throw new BadProcessAppModelException(ErrorMessageKeys.TablesNotConnected);

        if (nrCurrentNonDeletedTables > 1)
        {
            var containingNonDeletedTables = tables.Where(t => !t.IsDeletedFromDataModel).ToList();
                
            // Whole-model mode does not stop at the second table. It visits every reachable table,
            // fails on any cycle, and fails unless every table was reached.
            var tableValidationParentLookupDictionary = ValidateGraphAndBuildParentLookup(
                containingNonDeletedTables[0],
                containingNonDeletedTables[1],
                _adjList,
                ValidateModel.ValidateWholeModel);

            // The parent lookup is discarded; only a returned exception matters, and it is
            // rethrown.
            tableValidationParentLookupDictionary
                .Match(
                    parent => 0,
                    exception => throw exception);
        }
    }

    public ISet<EventsTable> InputEventTables { get; init; }

    /// <summary>
    /// Throws KeyNotFoundException for a table not in the graph, deleted tables included.
    /// </summary>
    public List<PathElement> Edges(Table t)
    {
        return _adjList[t];
    }

    /// <summary>
    /// True when a ManyToOne step is directly followed by a OneToMany step, i.e. the path climbs to
    /// a shared parent and fans out to another child. Example: A-&gt;B ManyToOne then B-&gt;C
    /// OneToMany gives true; OneToMany then ManyToOne gives false.
    /// </summary>
    public bool PathContainsUnscalableJoin(Table t1, Table t2)
    {
        RelationshipType? lastRelation = null;
        var path = GetPath(t1, t2);
        foreach (var relation in path.Select(e => e.Relation.Type))
        {
            if (lastRelation == RelationshipType.ManyToOne && relation == RelationshipType.OneToMany)
                return true;
            lastRelation = relation;
        }

        return false;
    }

    /// <summary>
    /// Deleted tables have no adjacency entry, hence the early empty result.
    /// </summary>
    public HashSet<Table> GetAvailableTablesForSimpleJoin(Table table)
    {
        if (table.IsDeletedFromDataModel)
            return new HashSet<Table>();
        
        var result = new HashSet<Table>();
        // Breadth-first walk along ManyToOne edges only, collecting the start table and every
        // table it reaches by following foreign keys. It keeps no visited set and relies on the
        // constructor having rejected cycles.
        var toVisit = new Queue<Table>();
        toVisit.Enqueue(table);
        while (toVisit.Count > 0)
        {
            var t = toVisit.Dequeue();
            result.Add(t);
            _adjList[t].Where(r => r.Relation.Type == RelationshipType.ManyToOne).Select(key => key.Table)
                .ToList().ForEach(toVisit.Enqueue);
        }

        return result;
    }

    /// <summary>
    /// An empty path, from a table to itself, returns true.
    /// </summary>
    public bool CheckPathDirection(Table from, Table to, RelationshipType relationshipType) =>
        GetPath(from, to).Select(pe => pe.Relation.Type).All(relation => relation == relationshipType);
    
    /// <summary>
    /// Lazily yields problems in the order start-missing, start-deleted, end-missing, end-deleted.
    /// A deleted table is also absent from the adjacency list, so TableNotFound comes before
    /// TableIsDeleted for it.
    /// </summary>
    public IEnumerable<MessageDetails> ValidatePath(Table startTable, Table endTable)
    {
        if (!_adjList.ContainsKey(startTable))
            yield return new MessageDetails(ErrorMessageKeys.TableNotFound, new Dictionary<string, string>
            {
                ["id"] = startTable.Id
            });

        if (startTable.IsDeletedFromDataModel)
            yield return new MessageDetails(ErrorMessageKeys.TableIsDeleted, new Dictionary<string, string>
            {
                ["id"] = startTable.Id
            });

        if (!_adjList.ContainsKey(endTable))
            yield return new MessageDetails(ErrorMessageKeys.TableNotFound, new Dictionary<string, string>
            {
                ["id"] = endTable.Id
            });

        if (endTable.IsDeletedFromDataModel)
            yield return new MessageDetails(ErrorMessageKeys.TableIsDeleted, new Dictionary<string, string>
            {
                ["id"] = endTable.Id
            });
    }

    public GraphPath GetPath(Table startTable, Table endTable)
    {
        // Only the first problem is reported.
        var messageDetails = ValidatePath(startTable, endTable).FirstOrDefault();
        if (messageDetails != null)
        {
            throw new BadRequestException(messageDetails.Key, messageDetails.Details);
        }
        
        // This mode stops once endTable is dequeued, so the lookup covers only tables probed up to
        // then.
        var parent = ValidateGraphAndBuildParentLookup(startTable, endTable, _adjList, ValidateModel.DoNotValidateModel)
            .Match(
                parent => parent,
                exception => throw exception);

        // Walks back from endTable through the parent lookup. Each element holds the table reached
        // and the relationship of the edge used to enter it, so the start table is not in the path
        // and start equal to end gives an empty path. Example: Events->Cases->Customers yields
        // [(Cases, ManyToOne), (Customers, ManyToOne)].
        var path = new GraphPath();
        var node = endTable;
        while (node != startTable)
        {
            path.Add(new PathElement(node, parent[node].Relation));
            node = parent[node].Table;
        }
        
        path.Reverse(); // in order to go from top to bottom
        return path;
    }

    /// <summary>
    /// With one path between any two tables, joining the paths from one table to all others gives
    /// the smallest connected set containing them. Paths omit their start, so firstTable is
    /// appended. Example: {A, C} with A-B-C gives {B, C, A}.
    /// </summary>
    public HashSet<Table> TablesMinimalSpanningTree(ISet<Table> tables)
    {
        if (tables.Count == 0) return new HashSet<Table>();
        var firstTable = tables.First();
        return tables
            .Skip(1)
            .SelectMany(t => GetPath(firstTable, t))
            .Select(p => p.Table)
            .Append(firstTable)
            .ToHashSet();
    }

    public bool RequiresUnscalableJoin(ISet<Table> tables)
    {
        // Names only the first deleted table in enumeration order.
        if (tables.Any(t => t.IsDeletedFromDataModel))
        {
            throw new BadRequestException(
                ErrorMessageKeys.TableIsDeleted,
                new Dictionary<string, string>
                {
                    ["id"] = tables.First(t => t.IsDeletedFromDataModel).Id
                });
        }
        
        // Checks every ordered pair, each with its own search; a table paired with itself has an
        // empty path, which is never unscalable.
        return tables.Any(t1 => 
            tables.Any(t2 => 
                PathContainsUnscalableJoin(t1, t2)));
    }

    public void VerifyNoUnscalableJoin(ISet<Table> tables, Exception? exception)
    {
        if (RequiresUnscalableJoin(tables))
        {
            throw exception;
        }
    }

    /// <summary>
    /// For each pair of distinct non-event tables with edges, counts the runs of equal relationship
    /// types on their path, takes the maximum and subtracts one. Example: ManyToOne, ManyToOne,
    /// OneToMany has two runs, so it scores 1; a graph where every path runs one way scores 0.
    /// Needs at least two such tables, since Max over an empty sequence throws
    /// InvalidOperationException.
    /// </summary>
    public int Complexity()
    {
        IEnumerable<Table> tables = _adjList.Where(kv => kv.Value.Count > 0).Select(kv => kv.Key).Where(t => !t.IsEventsInputTable);
        return tables.Max(t1 => tables.Where(t2 => t2 != t1).Max(t2 =>
        {
            // Declared per pair, so each path counts afresh; the first step always opens a run
            // because null differs from every type.
            RelationshipType? lastRelation = null;
            var path = GetPath(t1, t2);
            return path.Select(e => e.Relation.Type).Aggregate(0, (pathComplexity, relation) =>
            {
                if (lastRelation != relation)
                    pathComplexity++;
                lastRelation = relation;
                return pathComplexity;
            });
        })) - 1;
    }

    /// <summary>
    /// Every name must be a key of tables, or ProcessAppModelTableNotFoundException is thrown.
    /// Deleted tables are then dropped from both lists. The first result set starts from the tables
    /// allowed alongside the group-by subtree, or from all non-deleted non-event names when nothing
    /// is grouped, and is narrowed by each metric table.
    /// </summary>
    public AllowedTablesResponseDto GetAllowedTables(Dictionary<string, Table> tables, IEnumerable<string> usedGroupByTableNames, IEnumerable<string> usedMetricTableNames)
    {
        var notFoundUsedGroupByTable = usedGroupByTableNames.FirstOrDefault(name => !tables.ContainsKey(name));
        if (notFoundUsedGroupByTable != null)
            throw new ProcessAppModelTableNotFoundException(notFoundUsedGroupByTable);
        var notFoundUsedMetricTable = usedMetricTableNames.FirstOrDefault(name => !tables.ContainsKey(name));
        if (notFoundUsedMetricTable != null)
            throw new ProcessAppModelTableNotFoundException(notFoundUsedMetricTable);

        usedGroupByTableNames = usedGroupByTableNames.Where(name => !tables[name].IsDeletedFromDataModel).ToList();
        usedMetricTableNames = usedMetricTableNames.Where(name => !tables[name].IsDeletedFromDataModel).ToList();
        
        // With no group-by tables this is empty, and so is allAdditionalGroupingTables until the
        // final loop fills it.
        var minimalSpanningTree =
            TablesMinimalSpanningTree(usedGroupByTableNames.Select(x => tables[x]).ToHashSet());

        var allAdditionalGroupingTables = AllowedAdditionalTables(minimalSpanningTree).Select(x => x.Id).ToHashSet();
        
        var allGroupingTables = !usedGroupByTableNames.Any() ? 
            tables.Where(t => !t.Value.IsDeletedFromDataModel && !t.Value.IsEventsInputTable).Select(x => x.Key) : allAdditionalGroupingTables;
        var allGroupByMetricTables = new HashSet<string>(allGroupingTables);

        foreach (var metricTable in usedMetricTableNames)
        {
            // Adds the metric table to the group-by subtree and intersects in what that larger
            // subtree allows, so a table survives only if it suits every metric table.
            var otherTables = TablesMinimalSpanningTree(new HashSet<Table>(minimalSpanningTree) { tables[metricTable] });
            allGroupByMetricTables.IntersectWith(AllowedAdditionalTables(otherTables).Select(x => x.Id).ToList());
        }

        if (!usedGroupByTableNames.Any())
        {
            foreach (var table in allGroupByMetricTables)
            {
                // With nothing grouped, the second set becomes every table allowed alongside any
                // table left in the first set.
                allAdditionalGroupingTables.UnionWith(AllowedAdditionalTables(new HashSet<Table>{tables[table]}).Select(x => x.Id));
            }
        }

        var response = new AllowedTablesResponseDto(allGroupByMetricTables, allAdditionalGroupingTables);
        return response;
    }

    public Table PrimaryTable(ISet<Table> tables)
    {
        if (tables.Count == 0) throw new BadRequestException(ErrorMessageKeys.EmptyQuery);

        VerifyNoUnscalableJoin(tables,
            new BadRequestException(ErrorMessageKeys.GroupByCausesExplodingJoin, new Dictionary<string, string>
            {
                ["tables"] = "'" + string.Join("', '", tables.ToHashSet().Select(x => x.Id)) + "'",
            }));

        if (tables.Count == 1)
        {
            return tables.First();
        }

        var minimalSpanningTree = TablesMinimalSpanningTree(tables.ToHashSet());
        // Keeps subtree tables with no OneToMany edge to another subtree table, i.e. no child
        // inside the subtree. Example: for Events->Cases->Customers, all ManyToOne, only Events
        // qualifies. Single throws if none or several qualify.
        var primaryTables = minimalSpanningTree
            .Where(t => !_adjList[t].Exists(e => 
                minimalSpanningTree.Contains(e.Table) && e.Relation.Type == RelationshipType.OneToMany))
            .ToList();
            
        return primaryTables.Single();
    }

    // Create parents and detect invalid graph structure, i.e. no multi edges or cycles.
    private static OneOf<Dictionary<Table, PathElement>, CustomException> ValidateGraphAndBuildParentLookup(
        Table startTable,
        Table endTable, 
        Dictionary<Table, List<PathElement>> adjacencyList,
        ValidateModel validateWholeModel)
    {
        // Same table gives an empty lookup, which GetPath turns into an empty path.
        if (startTable == endTable)
        {
            return new Dictionary<Table, PathElement>();
        }

        var visited = new HashSet<Table>();
        var parent = new Dictionary<Table, PathElement>();
        var toVisit = new Queue<Table>();

        // Breadth-first search recording, for each newly seen table, the table it was reached from
        // and the edge's relationship in that direction.
        visited.Add(startTable);
        toVisit.Enqueue(startTable);
        while (toVisit.Count > 0)
        {
            var probe = toVisit.Dequeue();
            if (probe == endTable && validateWholeModel == ValidateModel.DoNotValidateModel)
            {
                break;
            }

            // A probe with no entry lies outside the non-deleted graph, so the tables count as not
            // connected.
            if (!adjacencyList.TryGetValue(probe, out var toProbeAdjacencyList))
            {
                return new BadProcessAppModelException(ErrorMessageKeys.TablesNotConnected);
            }

            foreach (var (next, rel) in toProbeAdjacencyList)
            {
                var addedNewEntry = visited.Add(next);
                if (addedNewEntry)
                {
                    parent[next] = new PathElement(probe, rel);
                    toVisit.Enqueue(next);
                    continue;
                }

                // An already-visited neighbour is allowed only if it is the probe's own parent,
                // i.e. the edge just travelled back. Anything else means a second route: a cycle,
                // or two foreign keys between the same pair, which list the same neighbour twice.
                if (!parent.TryGetValue(probe, out var probeParent) || next != probeParent.Table)
                {
                    return new BadProcessAppModelException(ErrorMessageKeys.TablesFormCycle);
                }
            }
        }

        // endTable was never reached from startTable.
        if (!parent.ContainsKey(endTable))
        {
            return new BadProcessAppModelException(ErrorMessageKeys.TablesNotConnected);
        }

        // Whole-model mode also requires every adjacency-list key to have been visited.
        if (validateWholeModel == ValidateModel.ValidateWholeModel && visited.Count != adjacencyList.Count)
        {
            return new BadProcessAppModelException(ErrorMessageKeys.TablesNotConnected);
        }

        return parent;
    }

    /// <summary>
    /// Returns the given tables plus each non-deleted, non-event table with edges that no given
    /// table reaches through an unscalable join. Empty input gives an empty set, not all tables.
    /// </summary>
    private HashSet<Table> AllowedAdditionalTables(IEnumerable<Table> currentTables)
    {
        if (!currentTables.Any()) return new HashSet<Table>();
        var allGroupByTables = _adjList.Where(kv => kv.Value.Count > 0 && !kv.Key.IsDeletedFromDataModel && !kv.Key.IsEventsInputTable)
            .Select(kv => kv.Key).Except(currentTables)
            .Where(nt => !currentTables.Any(t => PathContainsUnscalableJoin(t, nt)));
        return currentTables.Union(allGroupByTables).ToHashSet();
    }

    /// <summary>
    /// Whole-model mode searches every reachable table and checks that all were reached; the other
    /// mode stops at the end table and only builds the parent lookup.
    /// </summary>
    private enum ValidateModel
    {
        ValidateWholeModel,
        DoNotValidateModel,
    }
}
