using JsonSubTypes;
using Newtonsoft.Json;
using Semver;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
///     <inheritdoc />
/// </summary>
/// <param name="Main"><inheritdoc /></param>
/// <param name="Extra"><inheritdoc /></param>
[JsonConverter(typeof(JsonSubtypes))]
[JsonSubtypes.FallBackSubType(typeof(ExportVersionSet))]
public record ExportVersionSet(SemVersion Main, IEnumerable<SemVersion> Extra, string Environment)
    : VersionSetBase(Main, Extra)
{
    /// <summary>
    /// Main format version stamped on every new export; changing it changes what CurrentVersion
    /// reports.
    /// </summary>
    private static SemVersion CurrentMainVersion => ExportVersions.V1x0;

    // WARNING(validation_start)
    // All changes to versions in this set must follow the validation process.
    // Forwards compatibility should be kept between any 2 consecutive calendar versions.
    // If for any reason it is needed, please contact one of the owners of the service.
    // WARNING(validation_finish)
    private static SemVersion[] CurrentExtraVersions => new SemVersion[] { };
    /// <summary>
    /// Builds a new instance on every call, so the extra-version array is never shared; environment
    /// is stored as given.
    /// </summary>
    public static ExportVersionSet CurrentVersion(string environment) =>
        new(CurrentMainVersion, CurrentExtraVersions, environment);
}
