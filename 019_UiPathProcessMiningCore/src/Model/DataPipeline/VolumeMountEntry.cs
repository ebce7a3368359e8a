/*
 * Describes one volume mount as an immutable record, and every property has an explicit snake_case
 * JSON name for System.Text.Json.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

using System.Text.Json.Serialization;

public record VolumeMountEntry(
    [property: JsonPropertyName("volume_name")] string VolumeName,
    [property: JsonPropertyName("mount_path")] string MountPath,
    [property: JsonPropertyName("read_only")] bool ReadOnly,
    [property: JsonPropertyName("secrets")] IReadOnlyCollection<string> Secrets,
    [property: JsonPropertyName("config_maps")] IReadOnlyCollection<string> ConfigMaps,
    [property: JsonPropertyName("secrets_with_items")] IReadOnlyCollection<IDictionary<string, IReadOnlyCollection<SecretKeyPath>>> SecretsWithItems);
