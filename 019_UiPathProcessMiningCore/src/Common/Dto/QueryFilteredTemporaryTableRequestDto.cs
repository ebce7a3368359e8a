/*
 * Groups the required table requests with filters and a process-graph flag, both defaulting when
 * omitted.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Common.Dto;

public record QueryFilteredTemporaryTableRequestDto
{
    public required List<TableRequest> Tables { get; init; }

    public FilterSpecDto Filters { get; init; } = new FilterSpecDto();

    public bool IsProcessGraph { get; init; } = false;
}
