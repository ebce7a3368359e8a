/*
 * Describes an authorization snapshot: role assignments linking a role to a principal and scope,
 * plus the snapshot's timestamp and a token.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Dto;

public record RoleAssignmentSnapshotDto(
    RoleId RoleId,
    string RoleName,
    PrincipalId SecurityPrincipalId,
    PrincipalTypes PrincipalType,
    string Scope
);

public record AuthorizationSnapshotResponseDto(
    List<RoleAssignmentSnapshotDto> Snapshot,
    DateTime Timestamp,
    string Token
);
