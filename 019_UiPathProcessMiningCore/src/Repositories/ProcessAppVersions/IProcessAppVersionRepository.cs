using Semver;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories.Records;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppVersions;

public interface IProcessAppVersionRepository
{
    /// <summary>
    /// Active version lookups key on the app type string plus tenant, so the same key can resolve
    /// to different versions per tenant.
    /// </summary>
    Task<ProcessAppVersion> GetActiveVersionAsync(string appTypeKey, TenantId tenant, CancellationToken cancellationToken);
    Task<ICollection<ProcessAppVersion>> GetAllActiveVersionsAsync(TenantId tenant, CancellationToken cancellationToken);
    Task<ProcessAppVersion> GetAppTypeVersionAsync(string appTypeKey, TenantId tenant, SemVersion version, CancellationToken cancellationToken);
    /// <summary>
    /// Returns a bool rather than throwing, so callers must check it to learn whether the version
    /// was stored.
    /// </summary>
    Task<bool> AddAppVersion(ProcessAppVersion appVersion, CancellationToken cancellationToken);
    /// <summary>
    /// Null result means no version information was resolved for the record; the tuple's flag tells
    /// whether the version found is in the global registry.
    /// </summary>
    Task<(string appTypeKey, SemVersion version, bool globalRegistry)?> GetVersionInfoForApp(AppFoundRecord app, CancellationToken cancellationToken);
    Task<ProcessAppVersion> GetVersionInfoForSampleDataApp(string appTypeKey, string appTypeVersion, CancellationToken cancellationToken);
}
