/*
 * Defines parameter records for data-pipeline operations. A load record carries a blob file
 * location, a file format, CSV format options and string cleanup settings. A dataset-clone record
 * serializes under fixed snake_case JSON names. It can be built from a clone context, which fills
 * in the source dataset and stage, uses the context's stage as both target and application, and
 * sets override to true.
 */
using System.Text.Json.Serialization;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services;
using ApplicationDataLocationProvider = UiPath.ProcessMining.Core.Services.ApplicationDataLocationProvider;
using UiPath.ProcessMining.Storage;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// CleanupOptions keeps the dictionary reference passed in, so later changes to that dictionary
/// show through this record.
/// </summary>
public record LoadParams(
    ApplicationDataLocationProvider.BlobLocationForAirflowDto FileLocation,
    string FileFormat,
    CsvFileFormatOptions FileFormatOptions,
    IDictionary<string, string> CleanupOptions);

/// <summary>
/// JsonPropertyName fixes each JSON key, so renaming a property here leaves its serialized name
/// unchanged.
/// </summary>
public record DatasetCloneOptions(
    [property: JsonPropertyName("source_dataset_id")]
    DatasetId SourceDatasetId,
    [property: JsonPropertyName("source_elt_workspace_id")]
    StageId SourceEltWorkspaceId,
    [property: JsonPropertyName("target_elt_workspace_id")]
    StageId TargetEltWorkspaceId,
    [property: JsonPropertyName("is_override")]
    bool IsOverride,
    [property: JsonPropertyName("application_id")]
    StageId ApplicationId,
    [property: JsonPropertyName("tenant_id")]
    TenantId TenantId,
    [property: JsonPropertyName("operation_id")]
    PipelineOperationId OperationId,
    [property: JsonPropertyName("organization_id")]
    OrganizationId? OrganizationId) : IPipelineTaskParams
{
    /// <summary>
    /// Clones the source stage's dataset over the dataset of the context's stage.
    /// </summary>
    public DatasetCloneOptions(DynamicDags.CloneDynamicDagContext context)
        : this(context.SourceDatasetId, context.SourceStageId, context.AppContext.StageId, true, context.AppContext.StageId, context.AppContext.TenantId, context.AppContext.OperationId, context.AppContext.OrganizationId) { }

    /// <summary>
    /// Every instance reports DatasetClone, whatever its field values.
    /// </summary>
    public DdagTaskType Type => DdagTaskType.DatasetClone;
}
