/*
 * Immutable folder record with tree placement (Level, HasChildren); unlike FolderDto, only
 * ParentId and ParentKey are nullable.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record OrchestratorFolderDto(
    bool IsSelectable,
    bool HasChildren,
    int Level,
    Guid Key,
    string DisplayName,
    string FullyQualifiedName,
    bool IsPersonal,
    long? ParentId,
    Guid? ParentKey,
    long Id
);
