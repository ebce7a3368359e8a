/*
 * Describes the pre-validation task payload, whose properties serialize to JSON under snake_case
 * names, and builds it from a dynamic DAG context.
 */
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record PreValidationTaskParameters([property: JsonPropertyName("dataset_id")] DatasetId DatasetId);

public record PreValidationTask(
    [property: JsonPropertyName("task_parameters")] PreValidationTaskParameters TaskParameters,
    [property: JsonPropertyName("application_id")] StageId ApplicationId,
    [property: JsonPropertyName("tenant_id")] TenantId TenantId,
    [property: JsonPropertyName("operation_id")] PipelineOperationId OperationId
) : IPipelineTaskParams
{
    /// <summary>
    /// Copies the input dataset, stage, tenant and operation IDs from the context's AppContext, so
    /// the stage ID is written as application_id.
    /// </summary>
    public PreValidationTask(DynamicDags.DynamicDagContext context)
        : this(new(context.AppContext.InputDatasetId), context.AppContext.StageId, context.AppContext.TenantId, context.AppContext.OperationId) { }

    public DdagTaskType Type => DdagTaskType.PreValidation;
}
