/*
 * Declares storage for a process app's versioned edits: paging through them since a version up to
 * a limit, appending a batch, fetching or rewriting one edit by app and version, cloning edits to
 * another app, and cleanup.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories;
using UiPath.ProcessMining.Core.Repositories.ProcessAppVersions;
namespace UiPath.ProcessMining.Core.Repositories.ProcessAppEdits;

public interface IProcessAppEditRepository
{
    IQueryable<IngestionWithAppEdit> For(IEnumerable<Ingestion> ingestions);
    /// <summary>
    /// Both latestPublishVersion and skipUntilLastFullApplication are nullable, so either filter
    /// can be left unset by the caller.
    /// </summary>
    Task<IList<ProcessAppEdit>> GetEditsAsync(TenantId tenantId, AppId appId, EditVersion sinceVersion, QueryLimit limit, EditVersion? latestPublishVersion, bool? skipUntilLastFullApplication, CancellationToken cancellationToken);
    /// <summary>
    /// The caller passes the version it expects to be current before the append, and gets back a
    /// list of EditVersion values.
    /// </summary>
    Task<IList<EditVersion>> AppendEditsAsync(TenantId tenantId, EditVersion expectedCurrentVersion, IList<ProcessAppEdit> edits, CancellationToken cancellationToken);
    Task<ProcessAppEdit> GetEditAsync(AppId appId, EditVersion version, CancellationToken cancellationToken);
    Task<int> CloneProcessAppEditsAsync(TenantId tenantId, AppId srcProcessAppId, AppId destProcessAppId, EditVersion? latestPublishVersion, CancellationToken cancellationToken);
    Task<EditVersion> GetCurrentVersion(AppId appId, CancellationToken cancellationToken);
    Task MigrateAppEdit(AppId appId, EditVersion version, Apps.ProcessAppEdits.ProcessAppEditDto newEditJson, CancellationToken cancellationToken);
    Task<IEnumerable<AppId>> GetAppsWithMostEditsAsync(QueryLimit limit, CancellationToken cancellationToken);
    Task CleanupUnusedAppEditsAsync(AppId appId, QueryLimit limit, CancellationToken cancellationToken);
}
