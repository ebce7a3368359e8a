using UiPath.ProcessMining.Core.Entities;
using Semver;

namespace UiPath.ProcessMining.Core.Repositories.ProcessAppVersions;

/// <summary>
/// First order by semver, preferring empty tenantid if the semvers are the same
/// </summary>
public class MostRecentActiveAppComparer : Comparer<ProcessAppVersion>
{
    public override int Compare(ProcessAppVersion? x, ProcessAppVersion? y)
    {
        if (x is null) return y is null ? 0 : -1;
        if (y is null) return 1;
        // Versions are only ranked within one app type, so mixing types is an error rather than a
        // silent order.
        if (x.AppTypeKey != y.AppTypeKey)
        {
            throw new InvalidOperationException("Unexpected comparison between apps of different types " +
                                                x.AppTypeKey + " and " + y.AppTypeKey);
        }

        // we sort by semver while allowing the minor and patch parts to be left out
        var semver = SemVersion.Parse(x.Version, SemVersionStyles.OptionalMinorPatch);
        var semverARight = SemVersion.Parse(y.Version, SemVersionStyles.OptionalMinorPatch);
        var dif = semver.CompareSortOrderTo(semverARight);
        // On equal versions, x sorts after y when x has the empty tenant, so the shared version
        // ranks as most recent.
        return dif != 0 ? dif : x.Tenant == TenantId.Empty ? 1 : -1;
    }
}
