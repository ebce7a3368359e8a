/*
 * Stores and looks up scheduled pipelines through the metadata EF Core context. Adding saves at
 * once and turns a unique-constraint failure into ScheduledPipelineDuplicateException. Lookup
 * returns the first pipeline whose stage matches, or null when none does.
 */
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Repositories.ScheduledPipelines;

public class ScheduledPipelinesRepository : IScheduledPipelinesRepository
{
    private readonly MetadataDbContext dbContext;

    public ScheduledPipelinesRepository(MetadataDbContext dbContext) => this.dbContext = dbContext;

    public async Task AddAsync(ScheduledPipeline pipeline, CancellationToken cancellationToken)
    {
        try
        {
            await this.dbContext.AddAsync(pipeline, cancellationToken);
            // This saves every pending change in the shared context, not only this pipeline; a
            // unique-key clash is rethrown below as a domain exception.
            await this.dbContext.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException ex) when (ex.IsUniqueConstraintViolation())
        {
            throw new ScheduledPipelineDuplicateException();
        }
     }

    public Task<ScheduledPipeline?> GetByStageAsync(StageId stageId, CancellationToken cancellationToken) =>
        this.dbContext.ScheduledPipelines.FirstOrDefaultAsync(sp => sp.StageId == stageId, cancellationToken);
}
