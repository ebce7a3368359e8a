/*
 * Persists and queries ingestions by tenant, app and stage. The two For overloads return
 * IQueryable sources that callers can compose further. The task methods create in-progress or
 * extracting ingestions, attach a pipeline job id, edit version, dbt timestamp or failure reason,
 * update status, and mark ingestions cancelled or failed. Other methods look up the last, current,
 * in-progress or extracting ingestion of a stage, list active or timed-out ones, and clean up
 * dangling ingestions for an app.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Services.Deviations;
using Ingestion = UiPath.ProcessMining.Core.Entities.Ingestion;

namespace UiPath.ProcessMining.Core.Repositories.Ingestions;

public interface IIngestionRepository
{
    /// <summary>
    /// Gets the <see cref="IQueryable"/> of ingestions for the given tenant, regardless of their status and stage type.
    /// </summary>
    /// <param name="id">The tenant id.</param>
    /// <returns>The <see cref="IQueryable"/>.</returns>
    IQueryable<Ingestion> For(TenantId id);

    /// <summary>
    /// Gets the <see cref="IQueryable"/> of ingestions for the given app, regardless of their status and stage type.
    /// </summary>
    /// <param name="id">The app id.</param>
    /// <returns>The <see cref="IQueryable"/>.</returns>
    IQueryable<Ingestion> For(AppId id);

    /// <summary>
    /// The nullable DateTime lets an implementation return no timestamp for a stage.
    /// </summary>
    Task<DateTime?> GetLastIngestionDbtModifiedTimestamp(StageId stageId, CancellationToken cancellationToken);

    /// <summary>
    /// One method covers both cancellation and failure because the caller passes the target status,
    /// an optional reason and the lastUpdated time. The result is nullable.
    /// </summary>
    Task<Ingestion?> MarkIngestionAsCancelledOrFailed(IngestionId ingestionId, IngestionStatus newStatus, string? reason, DateTime lastUpdated, CancellationToken cancellationToken);

    /// <summary>
    /// Scoped by both tenant and stage; the nullable status allows an empty answer.
    /// </summary>
    Task<IngestionStatus?> GetLastIngestionStatus(TenantId tenantId, StageId stageId, CancellationToken cancellationToken);
    
    Task<Ingestion?> GetInProgressIngestion(StageId stageId, CancellationToken cancellationToken);

    Task<bool> HasInProgressIngestion(StageId stageId, CancellationToken cancellationToken);

    Task<Ingestion?> GetExtractingIngestion(StageId stageId, CancellationToken cancellationToken);

    Task<IEnumerable<Ingestion>> GetActiveIngestionsPerTenant(TenantId tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Returns only ids, at most limit of them, and across tenants, since no tenant is given.
    /// </summary>
    Task<IEnumerable<IngestionId>> GetTimedOutIngestions(int limit, CancellationToken cancellationToken);

    /// <summary>
    /// Unlike GetIngestion, this returns a non-nullable Ingestion.
    /// </summary>
    Task<Ingestion> GetCurrentSuccessfulIngestion(TenantId tenantId, StageId stageId, CancellationToken cancellationToken);

    /// <summary>
    /// One lookup uses the tenant and stage ids; the overload below uses the app and a StageType
    /// instead.
    /// </summary>
    Task<Ingestion?> GetIngestion(TenantId tenantId, StageId stageId, IngestionId ingestionId, CancellationToken cancellationToken);

    Task<Ingestion?> GetIngestion(AppId appId, StageType stageType, IngestionId ingestionId, CancellationToken cancellationToken);

    /// <summary>
    /// The ingestionId is nullable, so this call can run without a specific ingestion id; the new
    /// state arrives as IngestionInfo.
    /// </summary>
    Task<Ingestion> UpdateIngestionStatus(TenantId tenantId, StageId stageId, IngestionId? ingestionId, IngestionInfo status, CancellationToken cancellationToken);
    Task<PipelineJobId> GetJobId(TenantId tenantId, StageId stageId, IngestionId ingestionId, CancellationToken cancellationToken);
    /// <summary>
    /// Records what the new in-progress ingestion uses: optional dbt and process tree timestamps,
    /// the app data model, optional accepted deviations, and whether publish statuses apply.
    /// </summary>
    Task<Ingestion> CreateInProgressIngestionAsync(TenantId tenantId, StageId id, DateTime? usedDbtTimestamp, DateTime? usedProcessTreeTimestamp, AppDataModel dataModelJson, AcceptedDeviationsPerProcess? acceptedDeviationsPerProcess, bool usePublishStatuses, CancellationToken cancellationToken);
    Task<Ingestion> UpdateIngestionSetJobIdAsync(IngestionId ingestionId, PipelineJobId jobId, CancellationToken cancellationToken);
    Task<Ingestion> UpdateIngestionSetFailureReasonAsync(IngestionId ingestionId, string? failureReason, CancellationToken cancellationToken);
    Task UpdateIngestionEditVersion(IngestionId ingestionId, EditVersion editVersion, CancellationToken cancellationToken);
    Task<Ingestion> CreateExtractingIngestionAsync(TenantId tenantId, StageId id, CancellationToken cancellationToken);
    Task UpdateIngestionUsedDbtTimestamp(IngestionId ingestionId, DateTime usedDbtTimestamp, CancellationToken cancellationToken);
    
    /// <summary>
    /// Works per app, not per stage, and returns no result.
    /// </summary>
    Task CleanupDanglingIngestions(AppId appId, CancellationToken cancellationToken);
}
