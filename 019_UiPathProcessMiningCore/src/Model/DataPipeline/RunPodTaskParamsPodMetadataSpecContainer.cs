/*
 * Describes one container in pod task parameters as an immutable record holding arguments,
 * command, environment entries, image, name, resources and volume mounts.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

using System.Text.Json.Serialization;

public record RunPodTaskParamsPodMetadataSpecContainer(
    IReadOnlyCollection<string> Args,
    IReadOnlyCollection<string> Command,
    IReadOnlyCollection<EnvironmentEntry> Env,
    [property: JsonPropertyName("extra_env")] IReadOnlyCollection<ExtraEnvironmentEntry> ExtraEnv,
    string Image,
    string Name,
    RunPodTaskParamsPodMetadataSpecContainerResources Resources,
    [property: JsonPropertyName("volume_mounts")] IReadOnlyCollection<VolumeMountEntry> VolumeMounts);
