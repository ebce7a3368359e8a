/*
 * Shapes license consumption data: per-app id, name, creating service, ingestion eligibility and
 * stage counts, plus license flags and entitlements.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Common.Dto;

/// <summary>
/// Either stage count may be null, meaning no value for that stage.
/// </summary>
public record AppStagesConsumptionDetailsDto(int? Dev, int? Published);

public record AppConsumptionDetailsDto(
    AppId Id,
    string Name,
    AppStagesConsumptionDetailsDto? Consumption,
    CreatedByService CreatedByService,
    bool LastIngestionEligible);

public record LicenseConsumptionDetailsResponseDto(List<AppConsumptionDetailsDto> Apps);

public record LicenseInfoDto(
    bool ConsumptionUnitsEnabled,
    List<string> Entitlements,
    bool ReconsumptionFailed,
    DateTime? ReconsumptionFailedOn = null);
