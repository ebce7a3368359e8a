/*
 * Contract for storing and reading accepted deviations, each scoped by app, stage type and
 * process. Reads come in two forms: raw entries from the blob store, or entries paired with a
 * status. Single deviations can be accepted or deleted, or all of them can be deleted at once.
 */
using UiPath.ProcessMining.Contracts.Backend;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Deviations;

public interface IDeviationService
{
    Task<List<AcceptedDeviationDto>> GetAllDeviationsFromBlobStore(AppId id, StageType stageType,
        ProcessId processId, CancellationToken cancellationToken);

    Task<List<AcceptedDeviationWithStatusDto>> GetAllDeviations(AppId id, StageType stageType, ProcessId processId,
        CancellationToken cancellationToken);

    Task MarkDeviationAsAccepted(AppId id, StageType stageType, ProcessId processId,
        AcceptedDeviationDto toBeAcceptedDeviation, CancellationToken cancellationToken);

    Task DeleteAllDeviations(AppId id, StageType stageType, ProcessId processId, CancellationToken cancellationToken);

    Task DeleteDeviation(AppId id, StageType stageType, ProcessId processId,
        AcceptedDeviationDto toBeDeletedDeviation, CancellationToken cancellationToken);

    /// <summary>
    /// Unlike the other members, this one is scoped by a whole data model rather than a single
    /// process id.
    /// </summary>
    Task EnsureDeviationFilesExists(AppId id, StageType stageType, DataModelDto dataModelDto, CancellationToken cancellationToken);
}
