using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

/// <summary>
/// Flow that runs the PMT pipeline.
/// This will create 1 pmt task if there is one and only one process configured in the app.
/// It creates n pmt tasks, otherwise.
/// </summary>
public class RunPmtFlow : ParallelFlow
{
    public RunPmtFlow(TransformDynamicDagContext context)
        : base(CreateRunPmtTasks(context)) { }

    /// <summary>
    /// Yields one task per process, or a single unindexed task when there is exactly one.
    /// </summary>
    private static IEnumerable<Flow> CreateRunPmtTasks(TransformDynamicDagContext context)
    {
        var dataModel = context.TransformOptions.DataModel;
        // Matches only a list holding one element whose runtime type is ProcessDto; that task
        // passes a null process id.
        if (dataModel.Processes is [ProcessDto])
            yield return new PipelineTask(
                DynamicDagTaskNames.Pmt,
                new RunPmtOptions(context, null)
            );
        else
        {
            // Null processes count as empty, which yields no tasks.
            var processes = dataModel.Processes ?? new List<IProcessDto>();
            // The index suffix keeps task names unique, e.g. three processes give Pmt0, Pmt1 and
            // Pmt2.
            foreach (var (process, i) in processes.Select((process, i) => (process, i)))
                yield return new PipelineTask($"{DynamicDagTaskNames.Pmt}{i}", new RunPmtOptions(context, process.Id));
        }
    }
}
