/*
 * Pairs a task name with the parameters that task runs with.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record PipelineTask(string TaskName, IPipelineTaskParams Params);
