/*
 * Holds a set of tables, a list of direct filters, and ReferenceField entries kept as
 * WhereInFilters.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public record TableFilterPlan(
    HashSet<Table> Tables,
    List<Filter> DirectFilters,
    List<ReferenceField> WhereInFilters);
