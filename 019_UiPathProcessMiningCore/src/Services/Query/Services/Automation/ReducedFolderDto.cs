/*
 * Immutable record pairing a qualified folder name with an OrganizationUnitId.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record ReducedFolderDto
(
    string OrgUnitFullyQualifiedName,
    long OrganizationUnitId
);
