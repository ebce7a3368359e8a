/*
 * Declares storage for scheduled pipelines: adding one, and looking one up by its StageId.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Repositories.ScheduledPipelines;

public interface IScheduledPipelinesRepository
{
    Task AddAsync(ScheduledPipeline pipeline, CancellationToken cancellationToken);
    Task<ScheduledPipeline> GetByStageAsync(StageId stageId, CancellationToken cancellationToken);
}
