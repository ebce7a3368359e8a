/*
 * Pipeline kind: Standard is 0 and Scheduled is 1.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum PipelineType
{
    Standard,
    Scheduled,
}
