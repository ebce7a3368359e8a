/*
 * Same pair as ReducedFolderDto plus a ProcessId string; the two records are separate types, not
 * inherited.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record ReducedFolderWithProcessIdDto
(
    string ProcessId,
    string OrgUnitFullyQualifiedName,
    long OrganizationUnitId
);
