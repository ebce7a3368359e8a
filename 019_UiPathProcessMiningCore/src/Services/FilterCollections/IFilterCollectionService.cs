/*
 * Contract for storing filter specs per stage under generated ids. Add returns the new id, get
 * reads a spec back by that id, and delete returns a bool.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.FilterCollections;

public interface IFilterCollectionService
{
    Task<FilterCollectionId> AddFilterCollection(StageId stageId, FilterSpecDto filterSpecDto, CancellationToken cancellationToken);
    Task<FilterSpecDto> GetFilterCollection(StageId stageId, FilterCollectionId filterSpecId, CancellationToken cancellationToken);
    Task<bool> DeleteFilterCollection(StageId stageId, FilterCollectionId filterSpecId, CancellationToken cancellationToken);
}
