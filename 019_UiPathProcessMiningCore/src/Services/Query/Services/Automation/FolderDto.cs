/*
 * Immutable folder record; every field except FullyQualifiedName is a nullable value type.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record FolderDto(
    string FullyQualifiedName,
    bool? IsPersonal,
    long? Id,
    Guid? Key,
    Guid? ParentKey
);
