/*
 * Carries a shorter ingestion view that adds the reingest recommendation flag and drops the
 * version sets and pipeline job.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Unlike IngestionQueryDto, Id here is nullable.
/// </summary>
public record IngestionSummaryDto(
    IngestionId? Id,
    IngestionStatus Status,
    LicenseConsumptionStatus ConsumptionStatus,
    LicenseConsumptionFailureReason ConsumptionFailureReason,
    DateTime LastUpdated,
    bool OptimizationReingestRecommended,
    bool UsePublishStatuses
);
