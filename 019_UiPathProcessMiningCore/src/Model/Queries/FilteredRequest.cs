/*
 * Base for query requests that carry a filter spec, holding the checks shared by all of them.
 * ValidateRequest first rejects restricted column fields gathered by GetAllFields, then asks the
 * subclass for its output tables and rejects an empty set or one holding the events input table.
 * Last, it allows at most one process cropping filter, which is what lets ProcessCropping simply
 * take the first.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Model.Queries;

public abstract record FilteredRequest
{
    protected FilteredRequest()
    {
    }

    public FilteredRequest(FilterSpec filters) : this() => Filters = filters;

    /// <summary>
    /// Defaults to a new FilterSpec, so Filters is not null when no filters are supplied.
    /// </summary>
    public FilterSpec Filters { get; init; } = new();

    /// <summary>
    /// Make sure to call <see cref="ValidateRequest"/> first.
    /// </summary>
    public ProcessCroppingFilter? ProcessCropping() => ProcessCroppingFilters().FirstOrDefault();

    /// <summary>
    /// Common validations for all requests.
    /// </summary>
    /// <exception cref="BadRequestException"></exception>
    /// <exception cref="UseOfRestrictedFieldsException"></exception>
    public virtual void ValidateRequest()
    {
        CheckRestrictedColumns();

        // Passes CreateMinimalSpanningTree.No, unlike the Yes default that GetOutputTables
        // otherwise uses.
        var tables = GetOutputTables(CreateMinimalSpanningTree.No);

        if (tables.Count == 0)
            throw new BadRequestException(ErrorMessageKeys.EmptyQuery);

        var eventsTable = tables.FirstOrDefault(t => t.IsEventsInputTable);
        if (eventsTable is not null)
            throw new BadRequestException(ErrorMessageKeys.EventTableUsedInQuery,
                new Dictionary<string, string> { ["id"] = eventsTable.Id }
            );

        // Counts cropping filters across every filter group, not just one.
        if (ProcessCroppingFilters().Count() > 1)
        {
            throw new BadRequestException(ErrorMessageKeys.MultipleProcessCroppingFilters);
        }
    }

    /// <summary>
    /// Calculate the minimal spanning tree of tables that need to be joined to work with the request.
    /// </summary>
    public abstract HashSet<Table> GetOutputTables(
        CreateMinimalSpanningTree mst = CreateMinimalSpanningTree.Yes);

    /// <summary>
    /// Subclasses override this to add their own fields; the set drops duplicate fields before the
    /// restricted check.
    /// </summary>
    protected virtual IEnumerable<IField> GetAllFields()
    {
        return new HashSet<IField>(Filters.GetFields());
    }

    private IEnumerable<ProcessCroppingFilter> ProcessCroppingFilters()
    {
        // Filters holds groups of filters; flattening them finds a cropping filter in any group.
        return Filters.Filters.SelectMany(f => f).OfType<ProcessCroppingFilter>();
    }

    private void CheckRestrictedColumns()
    {
        var all = GetAllFields();
        var restricted = all
            .OfType<ColumnField>()
            .Where(field => field.IsRestricted);
        // The query is lazy, so Any() and the Select below each enumerate the fields again.
        if (restricted.Any())
        {
            var ids = restricted.Select(field => field.Id.Value).ToHashSet();
            // All restricted ids are reported in one exception, with duplicates removed.
            throw new UseOfRestrictedFieldsException(ids);
        }
    }
}
