using UiPath.ProcessMining.Contracts.Backend;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Services.Deviations;

/// <summary>
/// An accepted deviation and whether the last ingestion applied it.
/// </summary>
public record AcceptedDeviationWithStatusDto(string Type, IReadOnlyList<string> Activities, string? ParentProcess, AcceptedDeviationStatus Status);

/// <summary>
/// The accepted deviations of each process of an app.
/// </summary>
public class AcceptedDeviationsPerProcess : Dictionary<ProcessId, List<AcceptedDeviationDto>>;
