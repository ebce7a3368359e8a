/*
 * Groups several filters under one table and combines their conditions into a single AND. The
 * filters' fields are reported together. When the query is built, FilterQueryBuilder plans how
 * each filter reaches the table, and the resulting conditions are then joined.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class TableWithFilter(Table table, IReadOnlyCollection<Filter> filters, bool invert) : Filter(invert)
{
    public override Table Table { get; } = table;

    public override bool IncludesNull => false;

    public IReadOnlyCollection<Filter> Filters { get; } = filters;

    public override IEnumerable<IField> GetFields() => Filters.SelectMany(f => f.GetFields());

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // Planning starts from this filter's own table only, so each inner filter is routed
        // relative to it.
        var startingTables = new HashSet<Table> { Table };

        var tablesFilters = FilterQueryBuilder.CreateTableFilterPlans(
            context,
            startingTables,
            Filters,
            false,
            false);

        // Only the first tuple element, the conditions, is used; the rest of the result is
        // discarded.
        var filterConditions = FilterQueryBuilder.GetFilterConditions(context, Table, lookup, tablesFilters).Item1;

        return new AndNode(filterConditions.ToList());
    }
}
