namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Represents the current version of the legacy ingestion.
/// </summary>
/// <param name="SemVersion">The semantic version of the legacy ingestion.</param>
public record LegacyIngestionVersion(string SemVersion)
    : IngestionVersionSet(Semver.SemVersion.Parse(SemVersion, Semver.SemVersionStyles.OptionalMinorPatch), Array.Empty<Semver.SemVersion>());
