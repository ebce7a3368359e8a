/*
 * Defines the Transform pipeline as one linear flow whose steps run in listed order:
 * pre-validation, a dbt pod, prepare, the Pmt flow and Qm.
 */
using UiPath.ProcessMining.Contracts;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Config;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public class TransformDynamicDag(TransformDynamicDagContext context) : DynamicDagBase(context)
{
    protected override string Name => "Transform";

    protected override Flow GetFlow() => new LinearFlow(GetTasks());

    /// <summary>
    /// Every step shares the same context. RunPmtFlow sits directly in the sequence as a flow,
    /// while the other steps are single named tasks.
    /// </summary>
    protected IEnumerable<Flow> GetTasks() =>
    [
        new PipelineTask(DynamicDagTaskNames.Init, new PreValidationTask(context)),
        new PipelineTask("dbtv2", new RunDbtPodOptions(context)),
        new PipelineTask(DynamicDagTaskNames.Prepare, new RunPrepareOptions(context)),
        new RunPmtFlow(context),
        new PipelineTask(DynamicDagTaskNames.Qm, new RunQmOptions(context))
    ];
}
