/*
 * Release entry inside an orchestrator process event: its key, process type and name.
 */
namespace UiPath.ProcessMining.Core.Dto.MessageBus;

public record ReleaseDto
{
    public Guid Key { get; init; }

    public required string ProcessType { get; init; }

    public required string Name { get; init; }

}
