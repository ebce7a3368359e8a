using Newtonsoft.Json;
using Semver;

namespace UiPath.ProcessMining.Versioning.VersionSet;

/// <summary>
/// A format version: the main version, which covers every version up to it, and extra versions
/// taken on beside it. Versions are written as strings.
/// </summary>
public abstract record VersionSetBase(
    [property: JsonConverter(typeof(SemVerConverter))] SemVersion Main,
    [property: JsonProperty(ItemConverterType = typeof(SemVerConverter))] IEnumerable<SemVersion> Extra)
{
    /// <summary>
    /// True when the main version is the given one or a later one, or an extra version equals it.
    /// </summary>
    public bool IncludesVersion(SemVersion version) =>
        Main.ComparePrecedenceTo(version) >= 0 || (Extra ?? []).Any(e => e.ComparePrecedenceTo(version) == 0);
}

/// <summary>
/// Reads and writes a <see cref="SemVersion"/> as its string, where minor and patch may be left out.
/// </summary>
public class SemVerConverter : JsonConverter<SemVersion>
{
    public override SemVersion? ReadJson(JsonReader reader, Type objectType, SemVersion? existingValue, bool hasExistingValue, JsonSerializer serializer) =>
        reader.Value is string text ? SemVersion.Parse(text, SemVersionStyles.OptionalMinorPatch) : null;

    public override void WriteJson(JsonWriter writer, SemVersion? value, JsonSerializer serializer) =>
        writer.WriteValue(value?.ToString());
}
