using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Links a stage to the data pipeline scheduled for it.
/// </summary>
public class ScheduledPipeline
{
    public ScheduledPipelineId Id { get; set; }
    public PipelineId PipelineId { get; set; }
    public StageId StageId { get; set; }
    public Stage Stage { get; set; } = null!;
}
