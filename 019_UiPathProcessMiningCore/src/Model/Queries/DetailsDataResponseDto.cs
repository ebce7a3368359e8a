/*
 * Holds detail data as string-keyed lists of values, with optional pagination entries.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Model.Queries
{
    public record DetailsDataResponseDto(
        IDictionary<string, List<object>> Data,
        IDictionary<string, object> Pagination = default);
}
