/*
 * Carries the result of creating a tenant; Status defaults to Active when the constructor is
 * called without one.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.PlatformServices;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

public record CreateTenantResponseDto(
    TenantId TenantId,
    string ServiceType,
    TenantStatus Status = TenantStatus.Active);
