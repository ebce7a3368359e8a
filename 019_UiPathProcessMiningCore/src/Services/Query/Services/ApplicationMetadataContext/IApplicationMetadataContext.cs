/*
 * Holds the app, stage, stage type and ingestion ids of the current operation. All four are
 * nullable, and all four are set together through Configure.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Services.ApplicationMetadataContext;

public interface IApplicationMetadataContext
{
    AppId? ApplicationId { get; }
    StageId? StageId { get; }
    StageType? StageType { get; }
    IngestionId? IngestionId { get; }

    void Configure(AppId? applicationId, StageId? stageId, StageType? stageType, IngestionId? ingestionId);
}
