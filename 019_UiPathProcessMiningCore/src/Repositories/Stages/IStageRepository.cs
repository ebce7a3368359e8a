/*
 * Declares storage for stages, each with a StageId and also reachable through an AppId and
 * StageType pair. Besides lookups in both directions, it reads and updates per-stage settings such
 * as status, project location, SAS URI, secret token, exported tables, dbt database columns,
 * datasink, connection, transactions etag, applied mapping and process tree id.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.Bpmn;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using Query = UiPath.ProcessMining.Core.Services.Query;

namespace UiPath.ProcessMining.Core.Repositories.Stages;

public interface IStageRepository
{
    IQueryable<Stage> For(TenantId tenantId);
    /// <summary>
    /// stageIdBasedOnAppId defaults to true, so callers must pass false explicitly to take the
    /// other path.
    /// </summary>
    Task<Stage> CreateAsync(AppId appId, StageType stageType, string dataSourceArgument, CancellationToken cancellationToken, bool stageIdBasedOnAppId = true);
    /// <summary>
    /// This overload returns a non-nullable Stage, while TryGetAsync and the StageId overload
    /// return Stage? and may yield null.
    /// </summary>
    Task<Stage> GetAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    Task<Stage?> TryGetAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    Task<Stage?> GetAsync(StageId stageId, CancellationToken cancellationToken);
    Task<StageId> GetStageIdAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    Task<AppId> GetAppIdAsync(StageId stageId, CancellationToken cancellationToken);
    Task<IEnumerable<StageId>> GetAllAsync(AppId appId, CancellationToken cancellationToken);
    Task<int> UpdateProjectLocationAsync(StageId stageId, string projectLocation, CancellationToken cancellationToken);
    Task<bool> UpdateStageStatusAsync(StageId stageId, AppStatus newStatus, CancellationToken cancellationToken);
    Task<AppStatus?> GetStageStatusAsync(StageId stageId, CancellationToken cancellationToken);
    Task<Uri?> GetAppSasUriAsync(StageId stageId, CancellationToken cancellationToken);
    Task<bool> UpdateAppSasUriAsync(StageId id, Uri sasUri, CancellationToken cancellationToken);
    Task<EltWorkspaceInfo?> GetEltWorkspace(StageId id, CancellationToken cancellationToken);
    Task<int> DeleteAsync(StageId stageId, CancellationToken cancellationToken);
    Task<string?> GetAppSecretTokenAsync(StageId stageId, CancellationToken cancellationToken);
    Task<IDictionary<string, string>> GetExportedTablesAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    Task<StageType> GetStageType(StageId stageId, CancellationToken cancellationToken);
    Task<IEnumerable<DatasetId>> GetDatasetIdsForUser(PrincipalId userId, CancellationToken cancellationToken);
    Task<StageIds?> GetStageIdsAsync(AppId id, CancellationToken cancellationToken);
    /// <summary>
    /// The dbt database columns can be read either by StageId or by the AppId and StageType pair
    /// that also identifies a stage.
    /// </summary>
    Task<Query.Services.MaterializationDetails.DatabaseColumnsDto?> GetDbtDatabaseColumnsAsync(StageId stageId, CancellationToken cancellationToken);
    Task<Query.Services.MaterializationDetails.DatabaseColumnsDto?> GetDbtDatabaseColumnsAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    Task UpdateDbtDatabaseColumnsAsync(StageId stageId, Query.Services.MaterializationDetails.DatabaseColumnsDto dbtDatabaseColumns, CancellationToken cancellationToken);
    Task UpdateDbtDatasinkId(StageId stageId, DatasinkId datasinkId, CancellationToken cancellationToken);
    Task UpdateStageAppId(StageId stageId, AppId newAppId, CancellationToken cancellationToken);
    Task UpdateConnectionAsync(StageId stageId, ConnectionId connectionId, ConnectionType connectionType, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike the other updates, this takes the whole Stage rather than a StageId, with the new
    /// etag as a long.
    /// </summary>
    Task UpdateTransactionsEtagAsync(Stage stage, long etag, CancellationToken cancellationToken);
    /// <summary>
    /// The mapping argument is nullable, so a stage's latest applied mapping can be set to null.
    /// </summary>
    Task UpdateLatestAppliedMapping(StageId stageId, string? dataMappingOptional, CancellationToken cancellationToken);
    Task UpdateProcessTreeIdAsync(StageId stageId, ProcessTreeId processTreeId, CancellationToken cancellationToken);
}
