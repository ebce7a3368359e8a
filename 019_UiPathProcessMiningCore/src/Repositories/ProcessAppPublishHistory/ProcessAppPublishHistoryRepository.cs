/*
 * Keeps an append-only publish history for each process app and answers questions about it. Rows
 * are ranked newest-first by Version, then DbtTimestamp, then ProcessTreeTimestamp, and
 * GetLatestPublish applies that ranking to find the entry that appends are checked against.
 * Appends run in a serializable transaction and give each new row a PublishVersion one above the
 * latest. Cloning copies only the latest source entry to another app. Cleanup trims an app's
 * history down to its row with the highest PublishVersion.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.TransactionDurationTracker;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppPublishHistory;

public class ProcessAppPublishHistoryRepository(
    MetadataDbContext dbContext,
    ITransactionDurationTrackerService transactionDurationTracker) : IProcessAppPublishHistoryRepository
{
    public async Task<IEnumerable<ProcessAppPublication>> GetPublishHistoryAsync(
        TenantId tenantId,
        AppId appId,
        EditVersion sinceVersion,
        QueryLimit limit,
        CancellationToken cancellationToken)
    {
        // The latest entry is read before filtering so that a caller asking from beyond the newest
        // recorded version is rejected instead of silently getting an empty list.
        var lastVersion = (await GetLatestPublish(appId, cancellationToken))?.Version;
        if (sinceVersion > lastVersion)
            throw new PreconditionFailedException(ErrorMessageKeys.SinceVersionHigherThanLatestEdit);

        // Only entries strictly newer than sinceVersion are returned, in the same newest-first
        // order that GetLatestPublish uses, and the result is capped by limit.
        var query = dbContext.ProcessAppPublishHistory
            .Where(p => p.AppId == appId && p.Version > sinceVersion)
            .OrderByDescending(p => p.Version)
            .ThenByDescending(p => p.DbtTimestamp)
            .ThenByDescending(p => p.ProcessTreeTimestamp)
            .ApplyLimit(limit);
        
        return await query.ToListAsync(cancellationToken);
    }

    public async Task AppendPublicationAsync(TenantId tenantId, ProcessAppPublication publication, CancellationToken cancellationToken)
    {
        // Serializable isolation makes the read of the latest entry and the insert act as one
        // step, so two concurrent appends cannot both build on the same latest PublishVersion.
        await transactionDurationTracker.ExecuteInTransactionAsync(async a =>
        {
            var latestPublish = await GetLatestPublish(publication.AppId, a);
            if (latestPublish != null)
            {
                // An older Version is always refused. An equal Version is accepted only if at
                // least one of the two timestamps differs from the latest entry.
                if (latestPublish.Version > publication.Version)
                {
                    throw new PreconditionFailedException(ErrorMessageKeys.PreviouslyPublishedVersionEqualOrGreaterThanNewVersion);
                }
                if (latestPublish.Version == publication.Version && latestPublish.DbtTimestamp == publication.DbtTimestamp && latestPublish.ProcessTreeTimestamp == publication.ProcessTreeTimestamp)
                {
                    throw new PreconditionFailedException(ErrorMessageKeys.PreviouslyPublishedVersionEqualOrGreaterThanNewVersion);
                }
                // The new row gets the next PublishVersion, for example latest 4 gives 5. For an
                // app's first publication the value the caller set is kept unchanged.
                publication.PublishVersion = new EditVersion(latestPublish.PublishVersion!.Value + 1);
            }

            await dbContext.ProcessAppPublishHistory.AddAsync(publication, a);
            await dbContext.SaveChangesAsync(a);
        }, IsolationLevel.Serializable, cancellationToken);
    }

    public async Task<ProcessAppPublication?> GetLatestPublish(AppId appId, CancellationToken cancellationToken)
    {
        return await dbContext.ProcessAppPublishHistory
            .Where(p => p.AppId == appId)
            .OrderByDescending(p => p.Version)
            .ThenByDescending(p => p.DbtTimestamp)
            .ThenByDescending(p => p.ProcessTreeTimestamp)
            .FirstOrDefaultAsync(cancellationToken);
    }
    
    /// <summary>
    /// The projection builds new entities for the destination app. It copies user, version,
    /// timestamps and the ingestion flag, but not PublishVersion.
    /// </summary>
    public async Task CloneAppPublishHistoryAsync(TenantId tenantId, AppId srcProcessAppId, AppId destProcessAppId, CancellationToken cancellationToken)
    {
        var publishedVersionQuery = dbContext.ProcessAppPublishHistory
            .Where(ph => ph.AppId == srcProcessAppId)
            .OrderByDescending(ph => ph.Version)
            .ThenByDescending(ph => ph.DbtTimestamp)
            .ThenByDescending(ph => ph.ProcessTreeTimestamp)
            .Select(pu => new ProcessAppPublication(destProcessAppId, pu.UserId, pu.Version, pu.DbtTimestamp, 
                                                    pu.ProcessTreeTimestamp, pu.UsePublishStatusesOnNextIngestion)
                {
                    Timestamp = pu.Timestamp
                }
            ).Take(1);
        
        await dbContext.ProcessAppPublishHistory.AddRangeAsync(publishedVersionQuery, cancellationToken);
        await dbContext.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Deletes in the database every row of the app except the one with the highest PublishVersion,
    /// without loading them. This ordering differs from the Version/timestamp ranking used
    /// elsewhere.
    /// </summary>
    public async Task CleanupDanglingPublishes(AppId appId, CancellationToken cancellationToken)
    {
        await dbContext.ProcessAppPublishHistory
            .Where(p => p.AppId == appId)
            .OrderByDescending(p => p.PublishVersion)
            .Skip(1)
            .ExecuteDeleteAsync(cancellationToken);
    }
}
