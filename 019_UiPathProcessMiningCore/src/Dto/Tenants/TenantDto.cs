/*
 * Describes a tenant; its status is nullable and may be unset.
 */
using UiPath.PlatformServices;

namespace UiPath.ProcessMining.Core.Dto.Tenants;

using Entities;

public record TenantDto(TenantId TenantId, string TenantName, TenantStatus? TenantStatus, OrganizationId OrganizationId);
