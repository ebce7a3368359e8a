/*
 * Declares BPMN model handling: checking a stream, importing into an app stage, deleting or
 * copying stored model files between stages, extracting a process name with a check result and a
 * memory stream, and downloading a BPMN stream for a folder key, tenant and organization.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Bpmn;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.BpmnModel;

public interface IBpmnModelService
{
    Task<BpmnModelCheckResponseDto> CheckBpmnModel(Stream stream, CancellationToken cancellationToken);
    /// <summary>
    /// processId is nullable, and the result has the same check response type that CheckBpmnModel
    /// returns.
    /// </summary>
    Task<BpmnModelCheckResponseDto> TryImportBpmnModel(AppId id, StageType stageType, Stream stream, IAppObjectResolver resolver, ProcessId? processId, CancellationToken cancellationToken);
    Task DeleteBpmnModelFiles(AppId appId, CancellationToken cancellationToken);
    Task CopyBpmnModelFiles(Entities.Stage sourceStage, Entities.Stage destStage, CancellationToken cancellationToken);
    Task<(string ProcessName, BpmnModelCheckResponseDto CheckResult, MemoryStream bpmnStream)> GetProcessTreeAndResponseFromBpmn(Stream stream, CancellationToken cancellationToken);
    Task<Stream?> DownloadBpmnStreamFromOrchestratorAsync(AgenticProcessAppFolderKeyDto maestroAppDetails, TenantId tenantId, OrganizationId orgId, CancellationToken cancellationToken);
}
