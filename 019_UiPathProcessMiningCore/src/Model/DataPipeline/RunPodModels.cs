/*
 * Immutable records describing a pod-run pipeline task, serialized to JSON with snake_case names
 * where attributes are given. Container, service account and pull secrets nest under the pod spec,
 * the pod under task parameters, and those parameters plus tenant, organization, stage and
 * operation ids under RunPodOptions.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record RunPodTaskParamsPodMetadataSpec(
    RunPodTaskParamsPodMetadataSpecContainer Container,
    [property: JsonPropertyName("service_account_name")]
    string ServiceAccountName,
    [property: JsonPropertyName("image_pull_secrets")]
    IReadOnlyCollection<IDictionary<string, string>> ImagePullSecrets);

/// <summary>
/// These members have no JsonPropertyName, so their JSON names follow the serializer's naming
/// policy.
/// </summary>
public record RunPodTaskParamsPodMetadata(
    IDictionary<string, string> Label,
    string Name,
    string Namespace);

public record RunPodTaskParamsPod(
    RunPodTaskParamsPodMetadata Metadata,
    RunPodTaskParamsPodMetadataSpec Spec);

public record RunPodTaskParams(
    RunPodTaskParamsPod Pod,
    [property: JsonPropertyName("task_friendly_name")]
    string FriendlyName);

public record RunPodOptions(
    [property: JsonPropertyName("task_parameters")]
    RunPodTaskParams TaskParameters,
    [property: JsonPropertyName("application_id")]
    StageId ApplicationId,
    [property: JsonPropertyName("tenant_id")]
    TenantId TenantId,
    [property: JsonPropertyName("operation_id")]
    PipelineOperationId OperationId,
    [property: JsonPropertyName("organization_id")]
    OrganizationId OrganizationId) : IPipelineTaskParams
{
    /// <summary>
    /// Computed and get-only, so every instance reports RunPod whatever parameters it holds.
    /// </summary>
    public DdagTaskType Type => DdagTaskType.RunPod;

    /// <summary>
    /// Static, so System.Text.Json leaves these out of the serialized options.
    /// </summary>
    public static string SecretsVolumeName => "process-mining-secrets-volume";
    public static string MountPathSuffix => "-pod";
}

public record PipelineRunResponse(string Id);

public record PipelineCreateRequest(
    TenantId TenantId,
    PipelineConfig PipelineConfig);
