/*
 * Groups one ingestion's id, status, license consumption result and both version sets into a
 * single value; there is no behaviour, only data.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Positional record, so equality compares every field; PipelineJobId alone may be null.
/// </summary>
public record IngestionQueryDto(
    IngestionId Id,
    DateTime LastUpdated,
    IngestionStatus Status,
    LicenseConsumptionStatus ConsumptionStatus,
    LicenseConsumptionFailureReason ConsumptionFailureReason,
    IngestionVersionSet VersionSet,
    PmtIngestionVersionSet PmtVersionSet,
    PipelineJobId? PipelineJobId,
    bool UsePublishStatuses
);
