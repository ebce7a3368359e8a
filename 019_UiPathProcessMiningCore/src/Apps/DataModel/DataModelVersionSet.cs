using Semver;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

/// <summary>Format version of a stored data model.</summary>
public record DataModelVersionSet(SemVersion Main, IEnumerable<SemVersion> Extra) : VersionSetBase(Main, Extra)
{
    /// <summary>Version 1.0 with no extra versions; each call returns a new instance.</summary>
    public static DataModelVersionSet CurrentVersion() => new(new SemVersion(1, 0), Array.Empty<SemVersion>());
}
