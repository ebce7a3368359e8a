/*
 * Describes a scheduled pipeline with its latest job run and pause flag, and converts it into a
 * ScheduledPipeline entity.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record ScheduledPipelineJob(
    PipelineJobId Id,
    PipelineId PipelineId,
    StageId StageId)
{ }

public record ScheduledPipelineDto(
    PipelineId Id,
    TenantId TenantId,
    StageId EltWorkspaceId,
    PipelineConfig PipelineConfig,
    PipelineType PipelineType,
    ScheduledPipelineJob? LatestRun = null)
{
    public bool? SchedulePaused { get; set; }
}

public static class ScheduledPipelineDtoExtensions
{
    /// <summary>
    /// Only the pipeline id and the workspace id, stored as StageId, are copied. The entity id
    /// comes from the caller.
    /// </summary>
    public static ScheduledPipeline ToEntity(this ScheduledPipelineDto pipeline, ScheduledPipelineId id) => new()
    {
        Id = id,
        PipelineId = pipeline.Id,
        StageId = pipeline.EltWorkspaceId
    };
}
