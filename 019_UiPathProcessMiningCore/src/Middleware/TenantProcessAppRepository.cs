/*
 * Looks up the owning tenant of a process app, either by the app's id or by the id of one of its
 * stages, using one Entity Framework query over ProcessApps that projects only the Tenant value.
 * When no app matches, FirstOrDefaultAsync yields default(TenantId).
 */
using System.Diagnostics;
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public class TenantProcessAppRepository : ITenantProcessAppRepository
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MetadataDbContext _dbContext;

    public TenantProcessAppRepository(MetadataDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    public async Task<TenantId> GetTenantIdByAppId(AppId appId, CancellationToken cancellationToken) =>
        await _dbContext.ProcessApps
            .Where(a => a.Id == appId)
            .Select(a => a.Tenant)
            .FirstOrDefaultAsync(cancellationToken);

    public async Task<TenantId> GetTenantIdByStageId(StageId stageId, CancellationToken cancellationToken) =>
        await _dbContext.ProcessApps
            .Where(a => a.Stages.Select(s => s.Id).Contains(stageId))
            .Select(a => a.Tenant)
            .FirstOrDefaultAsync(cancellationToken);
}
