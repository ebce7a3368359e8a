/*
 * Stores app-type template versions for the global registry (TenantId.Empty) and for individual
 * tenants, and tracks which of them are current. VersionsOfApp builds the shared query that most
 * reads start from: it filters to current entries, or to whitelisted preview templates read from a
 * feature flag, and limits them to the global registry, or to a tenant plus the global registry.
 * AddAppVersion uses it inside a retried transaction to reject versions that are not newer than
 * what is already current. For non-preview versions it then unmarks the older current rows before
 * inserting. The other lookups parse stored version strings as semantic versions in memory after
 * loading the candidate rows.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Semver;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;
using UiPath.ProcessMining.Core.Repositories.Records;
using UiPath.ProcessMining.Core;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppVersions;

public class ProcessAppVersionRepository(MetadataDbContext dbContext, IFeatureFlagProvider featureProvider, ILogger<ProcessAppVersionRepository> logger) : IProcessAppVersionRepository
{
    private readonly ILogger _logger = logger;

    public async Task<ProcessAppVersion?> GetActiveVersionAsync(string appTypeKey, TenantId tenant, CancellationToken cancellationToken)
    {
        var mostRecentAppComparer = new MostRecentActiveAppComparer();

        var whitelistedPreviewApps = featureProvider.GetObject<List<string>>("WhitelistedPreviewAppTemplates.Array");

        // Rows are loaded first and then sorted in memory with MostRecentActiveAppComparer. The
        // first element after the descending sort is returned, or null if none match.
        return (await VersionsOfApp(appTypeKey, tenant, true, whitelistedPreviewApps).ToListAsync(cancellationToken))
            .OrderDescending(mostRecentAppComparer)
            .FirstOrDefault();
    }

    public async Task<ICollection<ProcessAppVersion>> GetAllActiveVersionsAsync(TenantId tenant, CancellationToken cancellationToken)
    {
        var whitelistedPreviewApps = featureProvider.GetObject<List<string>>("WhitelistedPreviewAppTemplates.Array");
        return await VersionsOfApp(null, tenant, true, whitelistedPreviewApps).ToListAsync(cancellationToken);
    }

    public async Task<ProcessAppVersion?> GetAppTypeVersionAsync(string appTypeKey, TenantId tenant, SemVersion version, CancellationToken cancellationToken)
    {
        var expectedVersion = version.ToString();
        // A global request sees only global rows, while a tenant request sees its own rows and
        // global ones. Candidates are ordered by Tenant so that the first match in that order
        // wins.
        return (await dbContext.ProcessAppVersions.Where(v => v.AppTypeKey == appTypeKey)
            .WhereIf(tenant == TenantId.Empty, v => v.Tenant == TenantId.Empty)
            .WhereIf(tenant != TenantId.Empty, v => v.Tenant == TenantId.Empty || v.Tenant == tenant)
            .OrderBy(v => v.Tenant)
            .ToListAsync(cancellationToken))
            .FirstOrDefault(v => SemVersion.Parse(v.Version, SemVersionStyles.OptionalMinorPatch).ToString() == expectedVersion);
    }

    public async Task<bool> AddAppVersion(ProcessAppVersion appVersion, CancellationToken cancellationToken)
    {
        try
        {
            var publishedVersion = SemVersion.Parse(appVersion.Version, SemVersionStyles.OptionalMinorPatch);
            var whitelistedPreviewApps = featureProvider.GetObject<List<string>>("WhitelistedPreviewAppTemplates.Array");

            // The execution strategy reruns the whole delegate on a transient failure, so the
            // transaction is opened inside it and each retry starts a fresh one.
            var executionStrategy = dbContext.Database.CreateExecutionStrategy();
            return await executionStrategy.ExecuteAsync(async a =>
            {
                await using var transaction = await dbContext.Database.BeginTransactionAsync(a);
                {
                    var tenant = appVersion.Tenant;
                    var publishPreviewApp = publishedVersion.ToString().Contains(QueryConstants.PreviewAppTemplateSuffix);

                    // For a global publish, acrossAllTenants lifts the tenant filter, so the
                    // current versions of every tenant are loaded and can be demoted below.
                    var publishToGlobalRegistry = tenant == TenantId.Empty;
                    var currentVersions = await VersionsOfApp(appVersion.AppTypeKey, tenant, true, whitelistedPreviewApps, publishToGlobalRegistry).ToListAsync(a);
                    // A rival blocks the insert only if it is in the same tenant or global and
                    // sorts at or above the new version. For example, a current global 1.3 rejects
                    // a publish of 1.2 or 1.3.
                    var existingNewerVersion = currentVersions
                        .FirstOrDefault(v =>
                            (v.Tenant == tenant || v.Tenant == TenantId.Empty)
                            && SemVersion.Parse(v.Version, SemVersionStyles.OptionalMinorPatch).CompareSortOrderTo(publishedVersion) >= 0);

                    if (existingNewerVersion != null)
                    {
                        _logger.LogInformation("Rejected {AppType} version {Version} because more recent version {ExistingVersion} already published in {Tenant}",
                                               appVersion.AppTypeKey, publishedVersion, existingNewerVersion.Version, existingNewerVersion.Tenant);
                        return false;
                    }

                    // Preview versions are inserted without becoming current. They remain visible
                    // through the whitelist clause in VersionsOfApp instead.
                    if (!publishPreviewApp)
                    {
                        var versions =
                            currentVersions
                                .Where(v =>
                                {
                                    var versionOfv = SemVersion.Parse(v.Version, SemVersionStyles.OptionalMinorPatch);
                                    // A global publish demotes every loaded row at or below the
                                    // new version, in any tenant. A tenant publish demotes only
                                    // that tenant's own rows and leaves global rows current.
                                    return (publishToGlobalRegistry && versionOfv.CompareSortOrderTo(publishedVersion) <= 0) ||
                                           (!publishToGlobalRegistry && v.Tenant == tenant);
                                });

                        foreach (var version in versions)
                        {
                            version.VersionIsCurrent = false;
                            // Marking the entry as Modified makes SaveChangesAsync write the
                            // demotions in the same transaction as the insert.
                            dbContext.Entry(version).State = EntityState.Modified;
                            _logger.LogInformation("{AppType} version {Version} in {Tenant} is no longer current", appVersion.AppTypeKey, version.Version, version.Tenant);
                        }

                        appVersion.VersionIsCurrent = true;
                    }

                    await dbContext.ProcessAppVersions.AddAsync(appVersion, a);
                    await dbContext.SaveChangesAsync(a);
                    await transaction.CommitAsync(a);

                    _logger.LogInformation("Added process app {AppType} with version {Version}", appVersion.AppTypeKey, appVersion.Version);
                    return true;
                }
            }, cancellationToken);
        }
        catch (DbUpdateException exception)
        {
            // The failure is logged with the app type and version, then rethrown unchanged to the
            // caller.
            _logger.AddingProcessAppToDataBaseFailure(exception, appVersion.AppTypeKey, appVersion.Version);
            throw;
        }
    }

    public async Task<(string appTypeKey, SemVersion version, bool globalRegistry)?> GetVersionInfoForApp(
        AppFoundRecord app,
        CancellationToken cancellationToken)
    {
        // The order is by the raw version string, not semantic order, so "10.0" sorts before
        // "9.0".
        var entries = await dbContext.ProcessAppVersions.Where(a => a.AppTypeKey == app.AppTypeKey && (a.Tenant == app.Tenant || a.Tenant == TenantId.Empty))
            .OrderBy(a => a.Version)
            .ToListAsync(cancellationToken);

        // When the app's own version has no registered row, the first entry in string order is
        // reported instead, flagged global if its tenant is empty. Null is returned when the app
        // type has no rows at all.
        if (!entries.Exists(e => app.AppTypeVersion.Equals(SemVersion.Parse(e.Version, SemVersionStyles.OptionalMinorPatch))))
        {
            var version = entries.FirstOrDefault();
            return version != null
                ? (version.AppTypeKey, SemVersion.Parse(version.Version, SemVersionStyles.OptionalMinorPatch),
                   version.Tenant == TenantId.Empty)
                : null;
        }

        // Only rows with the app's exact semantic version are kept. The result is global if any of
        // those rows belongs to TenantId.Empty.
        entries.RemoveAll(e => !app.AppTypeVersion.Equals(SemVersion.Parse(e.Version, SemVersionStyles.OptionalMinorPatch)));
        return (app.AppTypeKey, app.AppTypeVersion, entries.Exists(a => a.Tenant == TenantId.Empty));
    }

    public async Task<ProcessAppVersion?> GetVersionInfoForSampleDataApp(string appTypeKey, string appTypeVersion,
                                                                         CancellationToken cancellationToken)
    {
        // Unlike the other lookups, this matches the stored version string exactly with no
        // semantic parsing, and takes the first row in Tenant order.
        return await dbContext.ProcessAppVersions.Where(v => v.AppTypeKey == appTypeKey && v.Version == appTypeVersion)
            .OrderBy(v => v.Tenant)
            .FirstOrDefaultAsync(cancellationToken);
    }

    private IQueryable<ProcessAppVersion> VersionsOfApp(string? appTypeKey, TenantId tenant, bool currentOnly, List<string> whitelistedPreviewApps, bool acrossAllTenants = false)
    {
        // A null appTypeKey leaves all app types in the result. A global tenant with
        // acrossAllTenants set adds no tenant filter at all.
        return dbContext.ProcessAppVersions
            .WhereIf(appTypeKey != null, a => a.AppTypeKey == appTypeKey)
            .WhereIf(currentOnly, a => a.VersionIsCurrent ||
                                       whitelistedPreviewApps.Contains(a.AppTypeKey) &&
                                       a.Version.Contains(QueryConstants.PreviewAppTemplateSuffix))
            .WhereIf(!acrossAllTenants && tenant == TenantId.Empty, q => q.Tenant == TenantId.Empty)
            .WhereIf(tenant != TenantId.Empty, q => q.Tenant == tenant || q.Tenant == TenantId.Empty)
            .OrderByDescending(a => a.AppTypeKey)
            .ThenByDescending(a => a.PublishTime);
    }
}
