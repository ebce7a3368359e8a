/*
 * Describes a scheduled pipeline run made of one task that starts a scheduled task. The task's
 * parameters serialize to JSON with snake_case property names. StartScheduledTaskDynamicDag wraps
 * that single task in a linear flow built from the scheduled context. It exposes the flow as run
 * parameters carrying the callback base URL, and as a pipeline configuration named
 * StartScheduledTask for the context's stage.
 */
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public record StartScheduledTask(
    [property: JsonPropertyName("organization_id")]
    OrganizationId OrganizationId,
    [property: JsonPropertyName("tenant_id")]
    TenantId TenantId,
    [property: JsonPropertyName("operation_id")]
    PipelineOperationId OperationId,
    [property: JsonPropertyName("backend_endpoint")]
    string BackendEndpoint) : IPipelineTaskParams
{
    public DdagTaskType Type => DdagTaskType.StartScheduledTask;
}

public class StartScheduledTaskDynamicDag(ScheduledPipelineContext context) : IScheduledPipelineCall
{
    public ScheduledDagRunParams DagParameters => new(context.CallbackBaseUrl, PipelineFlow.AsTaskParams());

    public PipelineConfig PipelineConfig => new(
        "StartScheduledTask", string.Empty,
        context.StageId.ToString(),
        PipelineFlow.AsTaskConfigs().ToArray());

    /// <summary>
    /// Built anew on every access, so DagParameters and PipelineConfig each work from their own
    /// flow instance.
    /// </summary>
    private Flow PipelineFlow => new LinearFlow([new PipelineTask(DynamicDagTaskNames.StartScheduledTask,
        new StartScheduledTask(context))]);
}
