using Semver;

namespace UiPath.ProcessMining.Versioning.VersionSet;

/// <summary>
/// Format version of what the mining technology wrote for an ingestion.
/// </summary>
public record PmtIngestionVersionSet(SemVersion Main, IEnumerable<SemVersion> Extra) : VersionSetBase(Main, Extra)
{
    /// <summary>
    /// Version 1.0 with no extra versions: ingestions that recorded none.
    /// </summary>
    public static PmtIngestionVersionSet InitialVersion => new(new(1, 0), Array.Empty<SemVersion>());

    /// <summary>
    /// No output format of the mining technology past the first is known here, so every ingestion
    /// counts as optimized for it.
    /// </summary>
    public static SemVersion LatestOptimizedVersion => InitialVersion.Main;
}

/// <summary>
/// Export format versions, newest first.
/// </summary>
public static class ExportVersions
{
    public static readonly SemVersion V1x0 = new(1, 0);
}
