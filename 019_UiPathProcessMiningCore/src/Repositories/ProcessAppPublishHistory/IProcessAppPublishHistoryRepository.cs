/*
 * Declares storage for an app's publish history: listing publications since an edit version up to
 * a limit, appending one, reading the latest, copying history between apps within a tenant, and
 * cleaning up dangling entries.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppPublishHistory;

public interface IProcessAppPublishHistoryRepository
{
    Task<IEnumerable<ProcessAppPublication>> GetPublishHistoryAsync(TenantId tenantId, AppId appId, EditVersion sinceVersion, QueryLimit limit, CancellationToken cancellationToken);
    Task AppendPublicationAsync(TenantId tenantId, ProcessAppPublication publication, CancellationToken cancellationToken);
    Task<ProcessAppPublication> GetLatestPublish(AppId appId, CancellationToken cancellationToken);
    Task CloneAppPublishHistoryAsync(TenantId tenantId, AppId srcProcessAppId, AppId destProcessAppId, CancellationToken cancellationToken);
    Task CleanupDanglingPublishes(AppId appId, CancellationToken cancellationToken);
}
