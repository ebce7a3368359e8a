/*
 * Tracks extraction client usage records. It lists them by status, upserts a record, and marks a
 * record as uploaded for an extractor id.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

public interface IExtractionClientUsageRepository
{
    Task<IEnumerable<ExtractionClientUsage>> GetExtractionsClientUsageWithStatusAsync(
        ExtractionClientUsageStatus status,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Upsert means a single call both creates and updates a record.
    /// </summary>
    Task UpsertExtractionClientUsageAsync(ExtractionClientUsage extractionClientUsage,
        CancellationToken cancellationToken);

    /// <summary>
    /// The caller supplies the lastUpdatedAt stamp to record with the uploaded mark.
    /// </summary>
    Task MarkExtractionClientUsageAsUploadedAsync(ExtractorId id, DateTime lastUpdatedAt,
        CancellationToken cancellationToken);
}
