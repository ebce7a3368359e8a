/*
 * Reports the outcome of a tenant deletion: the resulting status plus the hard-delete flag.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.PlatformServices;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

public record DeleteTenantResponseDto(
    TenantId TenantId,
    string ServiceType,
    TenantStatus Status,
    bool IsHardDelete);
