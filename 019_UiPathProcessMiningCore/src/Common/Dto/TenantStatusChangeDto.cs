/*
 * Pairs a tenant's status with the time that status last changed.
 */
using UiPath.PlatformServices;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Common.Dto;

public record TenantStatusChangeDto(TenantId Id, TenantStatus Status, DateTime LastStatusChange);
