/*
 * Stores, reads and deletes filter specifications in the metadata database, with each row keyed by
 * a newly generated collection id together with its stage id. Adding a collection tracks a new
 * entity and commits it before returning the id. Reads and deletes both match on the pair of ids,
 * so a collection can only be reached through the stage it was added under. All three methods
 * share the one injected database context.
 */
using Microsoft.EntityFrameworkCore;

using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.FilterCollections
{
    public class FilterCollectionService : IFilterCollectionService
    {
        private MetadataDbContext _dbContext;
        public FilterCollectionService(MetadataDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<FilterCollectionId> AddFilterCollection(StageId stageId,
                                                                  FilterSpecDto filterSpecDto,
                                                                  CancellationToken cancellationToken)
        {
            // The id is generated here rather than by the database, so it is known before the save
            // and can be returned to the caller.
            var filterCollectionId = FilterCollectionId.New();
            await _dbContext.FilterCollections.AddAsync(new FilterCollection(filterCollectionId, stageId, filterSpecDto), cancellationToken);
            await _dbContext.SaveChangesAsync(cancellationToken);
            return filterCollectionId;
        }

        public async Task<FilterSpecDto> GetFilterCollection(StageId stageId, 
                                                             FilterCollectionId filterSpecId,
                                                             CancellationToken cancellationToken)
        {
            var filterCollection = await _dbContext.FilterCollections.Where(f => f.FilterCollectionId == filterSpecId && f.StageId == stageId)
                                                                     .FirstOrDefaultAsync(cancellationToken);

            
            // A missing row and a row with null filters both raise the same not-found error.
            if (filterCollection?.Filters == null)
                throw new NotFoundException(ErrorMessageKeys.FilterCollectionNotFound);
            
            return filterCollection.Filters;
        }

        /// <summary>
        /// ExecuteDeleteAsync runs the delete directly in the database without change tracking or
        /// SaveChanges, and returns the number of rows removed; zero matches, such as an id under
        /// another stage, yields false.
        /// </summary>
        public async Task<bool> DeleteFilterCollection(StageId stageId,
                                                       FilterCollectionId filterSpecId,
                                                       CancellationToken cancellationToken)
           => await _dbContext.FilterCollections.Where(f => f.FilterCollectionId == filterSpecId && f.StageId == stageId)
                                                 .ExecuteDeleteAsync(cancellationToken) == 1;
    }
}
