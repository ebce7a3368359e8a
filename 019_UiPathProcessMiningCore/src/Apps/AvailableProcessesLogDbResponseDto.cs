/*
 * Immutable positional records, each one row of available processes; both share the process,
 * folder and last-modified columns and differ only in their trailing flags and job counts.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record AvailableProcessesAutomationLogDbResponseDto(
    string ProcessId,
    string DisplayName,
    string Folder,
    long FolderId,
    DateTime LastModified,
    bool Supported,
    bool HasData
);

public record AvailableProcessesWorkflowMonitorDbResponseDto(
    string ProcessId,
    string DisplayName,
    string Folder,
    long FolderId,
    DateTime LastModified,
    bool HasParentKey,
    long JobCount,
    long RecentJobsCount
);
