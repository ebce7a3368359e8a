using System.Collections.Generic;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Permissions;

/// <summary>
/// Represents a role with its associated tenant permissions.
/// </summary>
public record GetTenantRolePermissionsResponseDto(
    RoleId Id,
    string Name,
    TenantActions Actions);

/// <summary>
/// Represents a role with its number of assignments.
/// </summary>
public record RoleAssignmentDto(
    RoleId Id,
    string Name,
    int AssignmentCount);

/// <summary>
/// Response DTO containing roles with assignment counts.
/// </summary>
public record GetRoleAssignmentResponseDto(
    IEnumerable<RoleAssignmentDto> Data);
