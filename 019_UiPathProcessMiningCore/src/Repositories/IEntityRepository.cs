/*
 * Splits generic repository operations into small interfaces, so a repository implements only the
 * ones it supports. Each interface constrains TEntity to IEntityWithId<TId> with a parameterless
 * constructor. The InTenant variants scope every call by TenantId, while the Global finder takes
 * only the entity id.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Entities;

namespace UiPath.ProcessMining.Core.Repositories;

public interface IEntityRepositoryAddInTenant<TEntity, TId> where TEntity : IEntityWithId<TId>, new()
{
    Task AddAsync(TenantId tenantId, TEntity entity, CancellationToken cancellationToken);
}

public interface IEntityRepositoryAdd<TEntity, TId> where TEntity : IEntityWithId<TId>, new()
{
    /// <summary>
    /// Unlike the tenant-scoped add, this add returns a bool that callers can check.
    /// </summary>
    Task<bool> AddAsync(TEntity entity, CancellationToken cancellationToken);
}

public interface IEntityRepositoryFindByIdGlobal<TEntity, TId> where TEntity : IEntityWithId<TId>, new()
{
    Task<TEntity?> FindByIdAsync(TId entityId, CancellationToken cancellationToken);
}

public interface IEntityRepositoryFindByIdInTenant<TEntity, TId> where TEntity : IEntityWithId<TId>, new()
{
    Task<TEntity?> FindByIdAsync(TenantId tenantId, TId entityId, CancellationToken cancellationToken);
    /// <summary>
    /// The batch overload looks up several ids at once and caps the result with a QueryLimit.
    /// </summary>
    Task<IEnumerable<TEntity>> FindByIdAsync(TenantId tenantId, ICollection<TId> entityIds, QueryLimit limit, CancellationToken cancellationToken);
}

public interface IEntityRepositoryGetAllInTenant<TEntity, TId>
    where TEntity : IEntityWithId<TId>, new()
{
    Task<IEnumerable<TEntity>> GetAllAsync(TenantId tenantId, QueryLimit limit, CancellationToken cancellationToken);
}
