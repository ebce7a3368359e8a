/*
 * Stores and reads the numbered edits of process apps through an Entity Framework Core context,
 * where each edit carries an EditVersion within its app. Appends number new edits on from the
 * version the caller expects to be current, and a failed save becomes a precondition failure when
 * the stored version has moved. Reads filter by tenant and app and can be capped at a publish
 * version. Cloning copies the latest edit and the published one to another app. Cleanup deletes
 * older edits that no stage ingestion or publication still uses.
 */
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.ProcessAppEdits;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using EditVersion = UiPath.ProcessMining.Core.Entities.EditVersion;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppEdits;

public class ProcessAppEditRepository(MetadataDbContext dbContext) : IProcessAppEditRepository
{
    /// <summary>
    /// Returns an unexecuted query that joins each ingestion through its stage and app to the edit
    /// whose version equals the ingestion's EditVersion; because these are inner joins, an
    /// ingestion with no matching edit yields no row.
    /// </summary>
    public IQueryable<IngestionWithAppEdit> For(IEnumerable<Ingestion> ingestions)
    {
        // This query joins the 4 tables: ingestions, stages, apps and edits.

        var specificIngestions = dbContext.Ingestions
            .Where(i => ingestions.Contains(i));
        var specificIngestionStages = specificIngestions
            .Join(dbContext.Stages, ingestion => ingestion.StageId, stage => stage.Id, (ingestion, stage) => new {ingestion, stage.AppId});
        var specificIngestionApps = specificIngestionStages
            .Join(dbContext.ProcessApps, i => i.AppId, app => app.Id, (i, app) => new {i.ingestion, app});
        var specificIngestionAppCurrentVersions = specificIngestionApps
            .Join(dbContext.ProcessAppEdits, i => new {AppId = i.app.Id, i.ingestion.EditVersion}, edit => new {edit.AppId, edit.EditVersion}, (i, edit) => new IngestionWithAppEdit(i.ingestion.Id, edit));

        return specificIngestionAppCurrentVersions;
    }

    public async Task<IList<ProcessAppEdit>> GetEditsAsync(TenantId tenantId, AppId appId, EditVersion sinceVersion, QueryLimit limit, EditVersion? latestPublishVersion, bool? skipUntilLastFullApplication, CancellationToken cancellationToken)
    {
        // A null latestPublishVersion means no upper cap, so every edit of the app counts.
        var editsQuery = dbContext.ProcessAppEdits.Where(e => e.App.Tenant == tenantId && e.AppId == appId).Where(e => latestPublishVersion == null || e.EditVersion <= latestPublishVersion).OrderBy(e=>e.EditVersion);
        // Takes the last element of the version-ordered query, so lastVersion is the highest
        // version under the cap, or the default EditVersion when there are none.
        var lastVersion = await editsQuery.Select(e => e.EditVersion).LastOrDefaultAsync(cancellationToken);

        // A sinceVersion equal to lastVersion is allowed and simply returns an empty list.
        if (sinceVersion > lastVersion) throw new BadRequestException(ErrorMessageKeys.SinceVersionHigherThanLatestEdit);

        // Raises sinceVersion so that at most the newest edit is left, e.g. since 2 and last 9
        // gives since 8, so only edit 9 is returned.
        if (skipUntilLastFullApplication ?? false)
            sinceVersion = EditVersion.Max(sinceVersion, lastVersion - 1);

        // The result is ordered by Timestamp, not by version, before the limit is applied.
        var editsToReturn = await editsQuery.Where(e => e.EditVersion > sinceVersion).OrderBy(e => e.Timestamp).ApplyLimit(limit)
            .ToListAsync(cancellationToken);

        return editsToReturn;
    }

    public async Task<IList<EditVersion>> AppendEditsAsync(TenantId tenantId, EditVersion expectedCurrentVersion, IList<ProcessAppEdit> edits, CancellationToken cancellationToken)
    {
        // All edits must share one app, and with an empty list First throws.
        var appIds = edits.Select(e => e.AppId).ToHashSet();
        if (appIds.Count > 1) throw new ArgumentException("Adding edits for multiple apps at once impossible");
        var targetAppId = appIds.First();

        var calculatedNextVersion = expectedCurrentVersion;
        foreach (var edit in edits)
        {
            // Versions continue from the expected one, e.g. expected 4 with three edits assigns 5,
            // 6 and 7.
            edit.EditVersion = ++calculatedNextVersion; //A new edit will save the versions, as the edits are newly tracked here.
        }

        await dbContext.ProcessAppEdits.AddRangeAsync(edits, cancellationToken);
        
        try
        {
            await dbContext.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException)
        {
            // On a failed save the stored version is read again, and if it differs from the
            // expected one the failure is reported as a precondition mismatch with both values.
            // Otherwise the original exception is rethrown.
            var nextVersion = await GetCurrentVersion(targetAppId, cancellationToken);
            if (nextVersion != expectedCurrentVersion)
            {
                throw new PreconditionFailedException($"{targetAppId} (edits)", nextVersion.ToString(), expectedCurrentVersion.ToString());
            }

            throw;
        }

        // Versions come back in the same order as the input edits.
        var appendedVersions = edits.Select(e => e.EditVersion).ToList();

        return appendedVersions;
    }

    public async Task<ProcessAppEdit> GetEditAsync(AppId appId, EditVersion version, CancellationToken cancellationToken)
    {
        var editVersionQuery = dbContext.ProcessAppEdits.Where(e=>e.AppId == appId).Where(e => e.EditVersion == version);
        var edit = await editVersionQuery.FirstOrDefaultAsync(cancellationToken);

        // A missing edit is reported as a failed precondition rather than returned as null.
        return edit ?? throw new PreconditionFailedException(ErrorMessageKeys.EditVersionDoesntExist);
    }

    public async Task<EditVersion> GetCurrentVersion(AppId appId, CancellationToken cancellationToken)
    {
        // is faster than Max or Count
        return await dbContext.ProcessAppEdits.Where(e => e.AppId == appId).Select(e => e.EditVersion).OrderBy(e=>e).LastOrDefaultAsync(cancellationToken);
    }

    public async Task<int> CloneProcessAppEditsAsync(TenantId tenantId, AppId srcProcessAppId, AppId destProcessAppId, EditVersion? latestPublishVersion, CancellationToken cancellationToken)
    {
        // Uses -1 when the source app has no edits. Only edits at the latest version or at
        // latestPublishVersion are copied, keeping their versions, user, type, data and timestamp,
        // and the number of saved rows is returned.
        var latestEdit = await dbContext.ProcessAppEdits.Where(e => e.App.Tenant == tenantId && e.AppId == srcProcessAppId).OrderByDescending(e => e.EditVersion).Select(x => (EditVersion?)x.EditVersion).FirstOrDefaultAsync(cancellationToken) ?? new EditVersion(-1);
        var edits = await dbContext.ProcessAppEdits
            .Where(e => e.App.Tenant == tenantId && e.AppId == srcProcessAppId && (e.EditVersion >= latestEdit || e.EditVersion == latestPublishVersion))
            .Select(x => new ProcessAppEdit
            {
                AppId = destProcessAppId,
                UserId = x.UserId,
                Type = x.Type,
                Data = x.Data,
                Timestamp = x.Timestamp,
                EditVersion = x.EditVersion
            }).ToArrayAsync(cancellationToken);

        await dbContext.ProcessAppEdits.AddRangeAsync(edits, cancellationToken);

        return await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task MigrateAppEdit(AppId appId, EditVersion version, ProcessAppEditDto newEditJson, CancellationToken cancellationToken)
    {
        // Loads the tracked entity, so changing it and saving updates it in place, and a missing
        // version throws before anything is changed.
        var edit = await GetEditAsync(appId, version, cancellationToken);
        
        edit.Type = newEditJson.Type;
        edit.Data = newEditJson.Model;
        
        await dbContext.SaveChangesAsync(cancellationToken);
    }
    
    public async Task<IEnumerable<AppId>> GetAppsWithMostEditsAsync(QueryLimit limit, CancellationToken cancellationToken)
    {
        // order apps by number of edits but only consider apps with more than 7 edits
        var appIds = await dbContext.ProcessAppEdits.GroupBy(p => p.AppId).Select(g => new {AppId = g.Key, EditCount = g.Count()})
            .Where(g => g.EditCount > 7).OrderByDescending(g => g.EditCount).ApplyLimit(limit)
            .Select(a => a.AppId)
            .ToListAsync(cancellationToken);

        return appIds;
    }
    
    public async Task CleanupUnusedAppEditsAsync(AppId appId, QueryLimit limit, CancellationToken cancellationToken)
    {
        // The newest version is kept, since only versions strictly below it are deleted.
        var lastDevEditVersion = await dbContext.ProcessAppEdits.Where(e => e.AppId == appId).MaxAsync(e => e.EditVersion, cancellationToken);

        // Stages with specific expected versions
        var ingestionEditVersions = await dbContext.Stages.Where(s => s.AppId == appId).Select(s => new
        {
            success = s.SuccessfulIngestion != null ? (EditVersion?)s.SuccessfulIngestion.EditVersion : (EditVersion?)null,
            last = s.LastIngestion != null ? (EditVersion?)s.LastIngestion.EditVersion : (EditVersion?)null
        }).ToListAsync(cancellationToken);

        // Each stage contributes the versions of its successful and last ingestions, with absent
        // ones dropped.
        var ingestionEditVersionsFlat = ingestionEditVersions.SelectMany(s => new EditVersion?[] {s.success, s.last}).OfType<EditVersion>().ToList();
        
        // Publications
        var publishedEditVersions = await dbContext.ProcessAppPublishHistory.Where(p => p.AppId == appId).Select(p => p.Version).ToListAsync(cancellationToken);

        // Deletes in the database without loading entities. Versions at or below Empty, the newest
        // version and those used by ingestions or publications are kept, and the limit removes the
        // lowest versions first.
        await dbContext.ProcessAppEdits.Where(e => e.AppId == appId
                                             && e.EditVersion > EditVersion.Empty
                                             && e.EditVersion < lastDevEditVersion)
            .Where(e => !ingestionEditVersionsFlat.Contains(e.EditVersion))
            .Where(e => !publishedEditVersions.Contains(e.EditVersion))
            .OrderBy(e => e.EditVersion)
            .ApplyLimit(limit)
            .ExecuteDeleteAsync(cancellationToken);
    }
}
