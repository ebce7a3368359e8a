/*
 * Carries one process app version as an immutable record for JSON exchange, with Metadata and
 * extraction parameters left as untyped JObject trees.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Semver;
using UiPath.ProcessMining.Core.Services.DataMapping;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Apps
{
    /// <summary>
    /// Only Version has a custom converter, SemVerConverter, set on its generated property; the
    /// other members use the serializer's default handling.
    /// </summary>
    public record ProcessAppVersionDto(
        string AppTypeKey,
        [property: JsonConverter(typeof(SemVerConverter))] SemVersion Version,
        string DefaultName,
        string DefaultDescription,
        JObject Metadata,
        JObject ConfigurableExtractionParameters,
        string ReleaseNotes,
        ICollection<string> InputFiles,
        DataMappingDto DataMapping,
        bool SampleDataAvailable);
}
