/*
 * Message-bus payload describing an orchestrator process change: its type, the affected releases,
 * the organization unit and the user.
 */
using UiPath.ProcessMining.Core.Entities;
namespace UiPath.ProcessMining.Core.Dto.MessageBus;

public record OrchestratorProcessEvent {
    public required string Type { get; init; }

    /// <summary>
    /// Left unset, this holds default(DateTime).
    /// </summary>
    public DateTime Timestamp { get; init; }

    public required IEnumerable<ReleaseDto> Releases { get; init; } = Array.Empty<ReleaseDto>();

    public required Guid OrganizationUnitKey { get; init; }

    public PrincipalId UserKey { get; init; }
}
