/*
 * Supplies the create request and the run parameters for one pipeline.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public interface IDynamicDagCall
{
    PipelineCreateRequest GetCreateRequest();
    RunParams GetRunParams();
}
