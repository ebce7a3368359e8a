/*
 * Holds the application, stage, stage type and ingestion identifiers as mutable state. Configure
 * sets all four at once, and the read-only properties return them. Each value is null until
 * Configure has been called.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Query.Services.ApplicationMetadataContext;

public class ApplicationMetadataContext : IApplicationMetadataContext
{
    private AppId? _applicationId;
    private StageId? _stageId;
    private StageType? _stageType;
    private IngestionId? _ingestionId;
    public AppId? ApplicationId => _applicationId;
    public StageId? StageId => _stageId;
    public StageType? StageType => _stageType;
    public IngestionId? IngestionId => _ingestionId;

    /// <summary>
    /// Each call overwrites all four values, and passing null clears the one in that slot.
    /// </summary>
    public void Configure(
        AppId? applicationId,
        StageId? stageId,
        StageType? stageType,
        IngestionId? ingestionId)
    {
        _applicationId = applicationId;
        _stageId = stageId;
        _stageType = stageType;
        _ingestionId = ingestionId;
    }
}
