using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

public class ExtractionClientUsageRepository : IExtractionClientUsageRepository
{
    private readonly MetadataDbContext dcw;

    public ExtractionClientUsageRepository(MetadataDbContext dbContext)
    {
        dcw = dbContext;
    }

    /// <summary>
    /// AsNoTracking returns detached entities, so changes made to them are not saved by a later
    /// SaveChangesAsync on this context.
    /// </summary>
    public async Task<IEnumerable<ExtractionClientUsage>> GetExtractionsClientUsageWithStatusAsync(ExtractionClientUsageStatus status, CancellationToken cancellationToken)
    {
        return await dcw.ExtractionClientUsage
            .AsNoTracking()
            .Where(e => e.Status == status)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Matches rows on ExtractorId alone: inserts when none exists, otherwise overwrites the stored
    /// row's values, then saves in one call.
    /// </summary>
    public async Task UpsertExtractionClientUsageAsync(ExtractionClientUsage extractionClientUsage, CancellationToken cancellationToken)
    {
        var existing = await dcw.ExtractionClientUsage
            .FirstOrDefaultAsync(e => e.ExtractorId == extractionClientUsage.ExtractorId, cancellationToken);

        if (existing == null)
        {
            await dcw.ExtractionClientUsage.AddAsync(extractionClientUsage, cancellationToken);
        }
        else
        {
            // SetValues copies the incoming entity's property values onto the tracked row, marking
            // only the differing properties as modified.
            dcw.Entry(existing).CurrentValues.SetValues(extractionClientUsage);
        }

        await dcw.SaveChangesAsync(cancellationToken);
    }

    public async Task MarkExtractionClientUsageAsUploadedAsync(ExtractorId id, DateTime lastUpdatedAt, CancellationToken cancellationToken)
    {
        // Requiring UpdatedAt to equal lastUpdatedAt skips rows changed since the caller read
        // them, such as by a later upsert.
        var existing = await dcw.ExtractionClientUsage
            .FirstOrDefaultAsync(e => e.ExtractorId == id && e.UpdatedAt == lastUpdatedAt, cancellationToken);

        // When no row matches, nothing is saved and no error is raised.
        if (existing != null)
        {
            existing.Status = ExtractionClientUsageStatus.Uploaded;
            // The new timestamp means a repeat call with the same lastUpdatedAt no longer matches.
            existing.UpdatedAt = DateTime.UtcNow;
            await dcw.SaveChangesAsync(cancellationToken);
        }
    }
}
