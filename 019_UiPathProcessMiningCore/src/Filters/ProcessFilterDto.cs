/*
 * Filter base record that can additionally be scoped to one process by identifier.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Filters;

public abstract record ProcessFilterDto : FilterDto
{
    public ProcessId? ProcessId { get; init; }
}
