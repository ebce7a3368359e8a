/*
 * Builds a scheduled pipeline whose only task starts an extraction and waits for it, exposing run
 * parameters and pipeline configuration derived from the same one-task linear flow.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

/// <summary>
/// Provides a dynamic DAG for starting and waiting for the extraction process to complete.
/// </summary>
public class StartAndWaitExtractionDynamicDag(ScheduledPipelineContext context) : IScheduledPipelineCall
{
    /// <summary>
    /// Rebuilt on every read, pairing the context's callback base URL with the flow's task
    /// parameters.
    /// </summary>
    public ScheduledDagRunParams DagParameters =>
        new ScheduledDagRunParams(context.CallbackBaseUrl, GetFlow().AsTaskParams());

    /// <summary>
    /// The pipeline name is fixed, the second field is empty, and the stage id comes from the
    /// context.
    /// </summary>
    public PipelineConfig PipelineConfig =>
        new PipelineConfig(
            "StartAndWaitExtraction",
            string.Empty,
            context.StageId.ToString(),
            GetFlow().AsTaskConfigs().ToArray()
        );

    /// <summary>
    /// Both properties call this, so every read creates a new flow from the same context.
    /// </summary>
    private Flow GetFlow() =>
        new LinearFlow(
            [
                new PipelineTask(
                    DynamicDagTaskNames.StartAndWaitExtraction,
                    new StartAndWaitExtractionTask(context)
                ),
            ]
        );
}
