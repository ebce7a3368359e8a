/*
 * Reports a tenant update; Status stays null unless a value is passed in.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.PlatformServices;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

public record UpdateTenantResponseDto(
    TenantId TenantId,
    string ServiceType,
    TenantStatus? Status = null);
