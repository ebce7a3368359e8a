/*
 * Persists extractions of integrated-extractor stages. It adds extractions in bulk, clones them
 * from one Stage to another, updates status, parameters, service job data and connection, and
 * deletes or soft-marks them. Queries filter by extraction status combined with the owning stage's
 * AppStatus, or by stage, connection or tenant. The last method builds configurable parameters
 * from an Extraction.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

public interface IExtractionRepository
{
    Task<Extraction?> GetByIdAsync(ExtractionId id, CancellationToken cancellationToken);

    Task AddAsync(List<Extraction> extractions, CancellationToken cancellationToken);
    
    /// <summary>
    /// Cloning takes whole Stage objects, so both source and target must be loaded first.
    /// </summary>
    Task CloneAsync(Stage sourceStage, Stage targetStage, CancellationToken cancellationToken);

    /// <summary>
    /// Status, optional failure reason and retry count are written together.
    /// </summary>
    Task UpdateStatusAsync(ExtractionId id, ExtractionStatus newStatus, string? failureReason, int retryCount, CancellationToken cancellationToken);

    Task UpdateExtractionParametersAsync(ExtractionId id, string? parameters, CancellationToken cancellationToken);

    /// <summary>
    /// The Extraction Service job id and job name are stored as a pair.
    /// </summary>
    Task UpdateExtractionServiceJobDataAsync(ExtractionId id, ExtractionServiceJobId extractionServiceJobId,
        ExtractionServiceJobName extractionServiceJobName, CancellationToken cancellationToken);

    Task<bool> DeleteAsync(ExtractionId id, CancellationToken cancellationToken);

    Task DeleteByTenantIdAsync(TenantId tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Returns job names only, for one connection; the next method does the same for a whole
    /// tenant.
    /// </summary>
    Task<IEnumerable<ExtractionServiceJobName>> GetExtractionJobNamesForConnectionAsync(ConnectionId connectionId,
        CancellationToken cancellationToken);

    Task<IEnumerable<ExtractionServiceJobName>> GetExtractionJobNamesForTenantAsync(TenantId tenantId,
        CancellationToken cancellationToken);

    Task<bool> UpdateConnectionAsync(ExtractionId id, ConnectionId connectionId,
        ConnectionType connectionType, CancellationToken cancellationToken);

    /// <summary>
    /// Matches on the extraction's status together with its stage's AppStatus.
    /// </summary>
    Task<IEnumerable<ExtractionWithProperty>> GetExtractionByStatus(
        ExtractionStatus status,
        AppStatus stageStatus,
        CancellationToken cancellationToken);

    /// <summary>
    /// Takes the same filters as GetExtractionByStatus plus isDeleted, which defaults to false, so
    /// deleted rows are left out unless requested.
    /// </summary>
    Task<IEnumerable<ExtractionWithProperty>> GetExtractionsWithStageHavingStatusAsync(
        ExtractionStatus status,
        AppStatus stageStatus,
        CancellationToken cancellationToken,
        bool isDeleted = false);

    /// <summary>
    /// Excludes deleted extractions by default, through isDeleted = false.
    /// </summary>
    Task<IEnumerable<ExtractionWithProperty>> GetExtractionsByStageAsync(StageId stageId, CancellationToken cancellationToken, bool isDeleted = false);

    /// <summary>
    /// Flags a stage's extractions as deleted; this is separate from DeleteAsync, which works by
    /// extraction id.
    /// </summary>
    Task MarkExtractionsAsDeletedAsync(StageId stageId, CancellationToken cancellationToken);

    /// <summary>
    /// Applies the changes collected in a StageExtractionTracker in one call.
    /// </summary>
    Task UpdateExtractionsAsync(StageExtractionTracker stageTracker,
        CancellationToken ctx);

    /// <summary>
    /// Accepts several extraction statuses at once, unlike the single-status queries above.
    /// </summary>
    Task<IEnumerable<ExtractionWithProperty>> GetExtractionsByConnectionHavingStatusAsync(
        ConnectionId connectionId,
        IEnumerable<ExtractionStatus> statuses,
        AppStatus stageStatus,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Builds the parameters DTO from an Extraction asynchronously, so the repository may read more
    /// data to do it.
    /// </summary>
    Task<ConfigurableExtractionParametersDto> FromExtractionAsync(Extraction extraction, CancellationToken cancellationToken);

}
