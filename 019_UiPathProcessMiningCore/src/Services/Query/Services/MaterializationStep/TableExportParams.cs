/*
 * Immutable record grouping the tenant, app stage, timestamp and destination for a table export.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public record TableExportParams(
    TenantId TenantId,
    StageId AppStageId,
    DateTime Timestamp,
    string Destination);
