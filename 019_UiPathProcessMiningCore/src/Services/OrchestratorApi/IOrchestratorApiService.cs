/*
 * Contract for calling Orchestrator on behalf of a user context. It can fetch the user's personal
 * folder, start a serverless job in an organization unit, and read a job's status by its key
 * within that unit.
 */
using UiPath.ProcessMining.Core.Model.Agentic;

namespace UiPath.ProcessMining.Core.Services.OrchestratorApi;

public interface IOrchestratorApiService
{
    Task<Orchestrator.Web.ClientV3.CurrentUserFolderDto> GetPersonalFolderAsync(UserContextDto userContext, CancellationToken cancellationToken = default);
    Task<ServerlessJobResponseDto> InvokeServerlessJobAsync(
        string organizationUnitId,
        ServerlessJobRequestDto jobRequest,
        UserContextDto userContext,
        CancellationToken cancellationToken = default);
    Task<Orchestrator.Web.ClientV3.JobDto> GetJobStatusAsync(Guid jobKey, string organizationUnitId, UserContextDto userContext, CancellationToken cancellationToken = default);
}
