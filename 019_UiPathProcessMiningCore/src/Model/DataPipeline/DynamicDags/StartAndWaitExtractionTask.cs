/*
 * Task parameters whose properties are serialized with snake_case JSON names: organization, stage,
 * tenant and operation ids, plus one URL that starts the extraction and one that reports its
 * status. Only the organization id is nullable.
 */
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

/// <summary>
/// Represents the parameters for starting and waiting for an extraction process.
/// </summary>
public record StartAndWaitExtractionTask(
    [property: JsonPropertyName("organization_id")]
        OrganizationId? OrganizationId,
    [property: JsonPropertyName("stage_id")] StageId StageId,
    [property: JsonPropertyName("tenant_id")] TenantId TenantId,
    [property: JsonPropertyName("operation_id")] PipelineOperationId OperationId,
    [property: JsonPropertyName("extraction_start_url")] string ExtractionStartUrl,
    [property: JsonPropertyName("extraction_status_url")] string ExtractionStatusUrl
) : IPipelineTaskParams
{
    /// <summary>
    /// Constant tag that marks these parameters as the start-and-wait extraction task type.
    /// </summary>
    public DdagTaskType Type => DdagTaskType.StartAndWaitExtraction;
}
