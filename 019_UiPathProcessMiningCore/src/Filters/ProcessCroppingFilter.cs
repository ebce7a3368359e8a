/*
 * Placeholder filter for cropping a process at an edge. It must be swapped for a concrete filter
 * before the query is built, because its own condition method throws. ReplaceCroppingFilters walks
 * a filter list, recurses into TableWithFilter groups and replaces each cropping filter it finds.
 * The replacement depends on the ingestion version, the tables the query outputs, whether other
 * filters in the list target the event log table, and the table-graph path from the event log.
 * Inverting is rejected at construction.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class ProcessCroppingFilter : EdgeFilter
{
    public ProcessCroppingFilter(Edge edge, IProcessDefinition process, bool invert) : base(process, edge, invert)
    {
        if (invert)
        {
            throw new BadRequestException(ErrorMessageKeys.InvertProcessCroppingFilterUnsupported);
        }
    }

    public override Table Table => Process.CaseIdentifier.Table;

    public static IReadOnlyCollection<Filter> ReplaceCroppingFilters(IReadOnlyCollection<Filter> filters, FilterCroppingReplaceContext context, ISet<Table> outputTables)
    {
        return filters.Select(f => ReplaceCroppingFilter(f, context, outputTables, filters)).ToList();
    }

    /// <summary>
    /// OfType drops a null VariationId, so the sequence holds either the variation field or
    /// nothing.
    /// </summary>
    public override IEnumerable<IField> GetFields() => new[]
                                                       {
                                                           Process.Cases.VariationId
                                                       }.OfType<IField>();

    /// <summary>
    /// Builds a CTE over the process's indirectly-follows table, restricted to one node id passed
    /// as a text parameter, exposing VariationId, LeftIndex and RightIndex under the same column
    /// names.
    /// </summary>
    protected static InlineCommonTableExpression IndirectlyFollowsCte(CteAlias alias, string nodeId, IProcessDefinition process, FieldSourceContext context)
    {
        string table = context.ProcessTablesFactory(process.Id).IndirectlyFollowsRelations;
        var select = new SelectClause(null,
                                      [
                                          new ColumnExpression(new ColumnReference($"{table}.VariationId"), new ColumnAlias("VariationId")),
                                          new ColumnExpression(new ColumnReference($"{table}.LeftIndex"), new ColumnAlias("LeftIndex")),
                                          new ColumnExpression(new ColumnReference($"{table}.RightIndex"), new ColumnAlias("RightIndex"))
                                      ],
                                      new From(new TableName(table)),
                                      where: new Where(new BooleanOperatorEqual(new ColumnReference($"{table}.NodeId"), new ParameterValue(nodeId, new DataTypeText()))));
        return new InlineCommonTableExpression(alias, select);
    }

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup) => throw new NotImplementedException("ProcessCroppingFilter should have been replaced");

    private static Filter ReplaceCroppingFilter(Filter filter, FilterCroppingReplaceContext context, ISet<Table> outputTables, IReadOnlyCollection<Filter> otherFilters)
    {
        if (filter is TableWithFilter tableWithFilter)
        {
            // A nested group is rewritten with its own table as the only output table, and its own
            // filter list becomes the set checked for other event log filters.
            return new TableWithFilter(tableWithFilter.Table, ReplaceCroppingFilters(tableWithFilter.Filters, context, new HashSet<Table> { tableWithFilter.Table }), tableWithFilter.Invert);
        }

        if (filter is ProcessCroppingFilter croppingFilter)
        {
            // True when any filter in the same list targets the event log table; this rules out
            // the indirectly-follows replacement.
            bool otherEventFilter = otherFilters.Any(f => f.Table == croppingFilter.Process.EventLog.EventLogTable);
            return croppingFilter.ReplaceCroppingFilter(context, outputTables, otherEventFilter);
        }

        return filter;
    }

    /// <summary>
    /// Checks run in this order. Ingestion older than V6x9 is refused. From V6x13, a model-only
    /// transitions output comes before a model-only events output. Next comes the transitions
    /// table, then the indirectly-follows form, and the events filter is the fallback. For example,
    /// output {TransitionsTable} with no model-only table in it gives
    /// ProcessCroppingTransitionsFilter.
    /// </summary>
    private Filter ReplaceCroppingFilter(FilterCroppingReplaceContext context, ISet<Table> outputTables, bool otherEventFilter)
    {
        if (!context.IngestionVersion.IncludesVersion(IngestionVersions.V6x9))
        {
            throw new BadRequestException(ErrorMessageKeys.IngestionTooOld);
        }

        bool IsOutputTable(Table? table) => table is not null && outputTables.Contains(table);

        if (context.IngestionVersion.IncludesVersion(IngestionVersions.V6x13))
        {
            if (IsOutputTable(Process.TransitionsModelOnly?.Table))
            {
                return new ProcessCroppingModelOnlyTransitionsFilter(Edge, Process, Invert);
            }

            if (IsOutputTable(Process.EventLogModelOnly?.Table))
            {
                return new ProcessCroppingModelOnlyEventsFilter(Edge, Process, Invert);
            }
        }

        if (IsOutputTable(Process.Transitions?.TransitionsTable))
        {
            return new ProcessCroppingTransitionsFilter(Edge, Process, Invert);
        }

        // Only the first output table is used for the path, and First throws on an empty set, so
        // outputTables must hold at least one table here.
        var path = context.TableGraph.GetPath(Process.EventLog.EventLogTable, outputTables.First());
        if (!otherEventFilter && !IsOutputTable(Process.EventLog.EventLogTable) && path.Any(e => e.Table == Process.Cases.CaseTable))
        {
            return new IndirectlyFollowsFilter([new NullableEdge(Edge.From, Edge.To)], [], Process, Invert);
        }
        return new ProcessCroppingEventsFilter(Edge, Process, Invert);
    }
}
