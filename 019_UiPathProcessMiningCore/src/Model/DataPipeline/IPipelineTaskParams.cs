/*
 * Exposes a task's DdagTaskType through a read-only Type property.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public interface IPipelineTaskParams
{
    DdagTaskType Type { get; }
}
