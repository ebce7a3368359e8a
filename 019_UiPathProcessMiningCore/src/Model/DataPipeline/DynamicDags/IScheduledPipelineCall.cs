/*
 * Pairs a pipeline config with the parameters for a scheduled run.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public interface IScheduledPipelineCall
{
    PipelineConfig PipelineConfig { get; }
    ScheduledDagRunParams DagParameters { get; }
}
