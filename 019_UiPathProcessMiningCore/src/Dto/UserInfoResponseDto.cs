/*
 * Bundles a user's tenant actions, license info and dev-app access flag.
 */
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Dto;

public record UserInfoResponseDto(TenantActions Actions,
    LicenseInfoDto License,
    bool HasAccessToDevApps);
