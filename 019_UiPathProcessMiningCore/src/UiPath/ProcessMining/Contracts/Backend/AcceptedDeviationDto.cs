namespace UiPath.ProcessMining.Contracts.Backend;

/// <summary>
/// A deviation from the process model that a user accepted: its kind, the activities it concerns
/// and, for a sub-process, the process it belongs to.
/// </summary>
public record AcceptedDeviationDto(string Type, IReadOnlyList<string> Activities, string? ParentProcess);
