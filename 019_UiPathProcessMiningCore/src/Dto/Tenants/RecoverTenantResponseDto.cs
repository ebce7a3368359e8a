/*
 * Result of recovering a tenant, giving its identifier, its service type and the status it ended
 * in.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.PlatformServices;

// ReSharper disable once CheckNamespace
namespace UiPath.ProcessMining.Core.Dto.Tenants
{
    /// <summary>
    /// Status is Provisioned unless the caller passes a different value.
    /// </summary>
    public record RecoverTenantResponseDto(
        TenantId TenantId,
        string ServiceType,
        TenantStatus Status = TenantStatus.Provisioned);
}
