/*
 * Immutable records for a list of processes: the response pairs a HasNext flag with process
 * entries, whose Supported and StartingProcess may be null.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record AvailableProcess(string ProcessId, string DisplayName, string Folder, string FolderId, DateTime LastModified, bool? Supported, bool HasData, bool? StartingProcess = null);

public record AvailableProcessesGetResponseDto(bool HasNext, IList<AvailableProcess> Processes);
