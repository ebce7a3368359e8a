/*
 * Contract for posting translatable messages to a data pipeline job's workflow log and for reading
 * the task instances of a workflow run. Messages can be sent singly or as a list.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.DataPipeline;

public interface IDataPipelineReportLogsService
{
    Task PostWorkflowMessagesAsync(IList<TranslatableMessageDto> messages, PipelineJobId jobId, CancellationToken cancellationToken);
    Task PostWorkflowMessageAsync(TranslatableMessageDto message, PipelineJobId jobId, CancellationToken cancellationToken);

    /// <summary>
    /// Unlike the other posting methods, this one takes a logs URL string rather than a job id.
    /// </summary>
    Task PostAuthenticatedWorkflowMessagesAsync(IList<TranslatableMessageDto> messages, string workflowLogsUrl, CancellationToken cancellationToken);

    Task<IEnumerable<WorkflowTaskInstanceDto>> GetWorkflowTaskInstancesById(string workflowRunId, CancellationToken cancellationToken);
}
