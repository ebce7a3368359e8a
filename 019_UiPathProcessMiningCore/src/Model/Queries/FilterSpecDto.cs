/*
 * Holds FilterDto items as a list of lists, and the first constructor copies each input sequence
 * into its own new inner list.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Filters;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// AND and ORs
/// </summary>
public class FilterSpecDto : List<List<FilterDto>>
{
    public FilterSpecDto(IEnumerable<IEnumerable<FilterDto>> filterTableSpecDtos)
        : base(filterTableSpecDtos.Select(filters => filters.ToList()).ToList())
    {
    }

    public FilterSpecDto()
    {
    }
}
