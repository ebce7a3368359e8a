/*
 * Carries a percentile query over one field, with the requested values and filters, plus a
 * response holding the results.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public class QueryPercentileRequestDto
{
    public FieldId Field { get; init; } = FieldId.Empty;
    public IList<double> Values { get; init; } = new List<double>();
    public FilterSpecDto Filters { get; init; } = new FilterSpecDto();
}

public class QueryPercentileResponse
{
    /// <summary>
    /// Entries are nullable, so a result can be absent.
    /// </summary>
    public IEnumerable<double?> Values { get; init; } = new List<double?>();
}
