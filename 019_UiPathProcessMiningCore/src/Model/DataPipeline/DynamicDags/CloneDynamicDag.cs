/*
 * Builds the "Clone" pipeline as one strict chain: pre-validation, dataset clone, the dbtv2 task,
 * prepare, the RunPmtFlow steps and QM, with each stage waiting on the one before it.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public class CloneDynamicDag : DynamicDagBase
{
    private readonly CloneDynamicDagContext _context;

    public CloneDynamicDag(CloneDynamicDagContext context) : base(context)
    {
        _context = context;
    }

    protected override string Name => "Clone";

    protected override Flow GetFlow() => new LinearFlow(GetTasks());

    /// <summary>
    /// Built anew on each call, so the create request and the run params each get their own flow
    /// objects. PipelineTask entries become Flow through the implicit conversion.
    /// </summary>
    private IEnumerable<Flow> GetTasks() =>
    [
        new PipelineTask(
            DynamicDagTaskNames.Init,
            new PreValidationTask(_context)
        ),
        new PipelineTask(DynamicDagTaskNames.Clone, new DatasetCloneOptions(_context)),
        new PipelineTask("dbtv2", new RunDbtPodOptions(_context)),
        new PipelineTask(DynamicDagTaskNames.Prepare, new RunPrepareOptions(_context)),
        new RunPmtFlow(_context),
        new PipelineTask(DynamicDagTaskNames.Qm, new RunQmOptions(_context)),
    ];
}
