using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public static partial class FilterQueryBuilder
{
    /// <summary>
    /// Puts the table's filter conditions in a WHERE over the query; returns the query and whether
    /// rows with null values still pass.
    /// </summary>
    public static (ISubQuery, bool) ApplyFilterPlan(
        FieldSourceContext context,
        Table table,
        ISubQuery query,
        Dictionary<Table, TableFilterPlan> filterPlans)
    {
        var (conditions, includesNull) = GetFilterConditions(context, table, query.MakeAvailable, filterPlans);
        var where = conditions.ToList();
        if (where.Count == 0)
            return (query, includesNull);

        return (new SubQuery("Filter", query, new SelectClause(where: new Where(new AndNode(where)))), includesNull);
    }
}
