/*
 * Reads and writes the Stage rows that belong to process apps through an Entity Framework context.
 * Most queries start from TenantStages, which filters ProcessApps by the current tenant and
 * flattens them to their stages, so a stage id from another tenant behaves as not found.
 * CreateAsync, TryGetAsync, the locking GetAsync, UpdateSasUrlIfStageExists and the two Find-based
 * updates go to dbContext.Stages directly instead. Updates load the entity, change it, flag either
 * the whole entity or a single property as modified, and then call SaveChangesAsync. SAS URIs are
 * kept encrypted through the data protector and are decrypted only when read back.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Middleware;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.Bpmn;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.Core.Model.Entities;

namespace UiPath.ProcessMining.Core.Repositories.Stages;

public class StageRepository(IDataProtectionProvider provider,
    ITenantIdProvider tenantIdProvider,
    IWebHostEnvironment environment,
    ILogger<StageRepository> logger,
    MetadataDbContext dbContext) : IStageRepository
{
    /// <summary>
    /// The purpose string is part of the key derivation, so changing it makes every SasUri already
    /// stored under this purpose impossible to unprotect.
    /// </summary>
    public const string DataProtectionPurpose = "AppMetadataProtection";
    private readonly IDataProtector _dataProtector = provider.CreateProtector(DataProtectionPurpose);

    /// <summary>
    /// The tenant id is resolved each time this property is read, and the query stays composable
    /// until a caller executes it.
    /// </summary>
    private IQueryable<Stage> TenantStages
        => dbContext.ProcessApps.WithTenantId(tenantIdProvider.GetTenantId())
            .SelectMany(a => a.Stages);

    /// <summary>
    /// Works like TenantStages but takes an explicit tenant, for callers that have no
    /// current-tenant context.
    /// </summary>
    public IQueryable<Stage> For(TenantId tenantId)
        => dbContext.ProcessApps.WithTenantId(tenantId)
            .SelectMany(a => a.Stages);

    public async Task<Stage> CreateAsync(
        AppId appId,
        StageType stageType,
        string dataSourceArgument,
        CancellationToken cancellationToken,
        bool stageIdBasedOnAppId = true)
    {
        // Id choice: with stageIdBasedOnAppId true, a Published stage gets
        // PublishedStageIdFromAppId and any other type gets BasedOn(appId); with false, a fresh
        // StageId.New() is used. Every new stage starts in AppStatus.Creating.
        var stage = new Stage
        {
            Id = stageIdBasedOnAppId
                ? stageType == StageType.Published
                    ? StageId.PublishedStageIdFromAppId(appId)
                    : StageId.BasedOn(appId)
                : StageId.New(),
            AppId = appId,
            StageType = stageType,
            Status = AppStatus.Creating,
            DataSourceArgument = dataSourceArgument
        };
        var stageEntity = await dbContext.Stages.AddAsync(stage, cancellationToken);
        await dbContext.SaveChangesAsync(cancellationToken);
        // The returned entity is the one the context now tracks, so later changes to it can be
        // saved through the same context.
        return stageEntity.Entity;
    }

    public async Task<Stage> GetAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
    {
        // The schema name is placed into the SQL text itself, because identifiers cannot be sent
        // as parameters.
        var schema = dbContext.Schema;
        // UPDLOCK with HOLDLOCK makes SQL Server keep update and range locks on the rows it reads
        // until the surrounding transaction ends. Callers read the stage this way so they can
        // change it without another writer slipping in between.
        string sql = $"""

                      SELECT * FROM [{schema}].[Stages] WITH (UPDLOCK, HOLDLOCK)
                      """;
        var stages = dbContext.Stages.FromSqlRaw(sql)
            .Where(stage => stage.AppId == appId);
        // Ordering by the boolean puts the stage whose type matches first, and falls back to any
        // other stage of the app. Example: asking for Dev when the app has only a Published stage
        // returns that Published stage, and the next check turns it into the migration error.
        var stage = await stages.OrderByDescending(stage => stage.StageType == stageType)
            .Include(s => s.SuccessfulIngestion)
            .FirstOrDefaultAsync(cancellationToken);
        if(stageType == StageType.Dev && stage is not null && stage.StageType != stageType)
        {
            throw new BadRequestException(ErrorMessageKeys.MigrationNeededForDevStage);
        }
        // When no stage exists at all, or when only a non-matching stage exists for a non-Dev
        // request, the result is StageNotFoundException.
        if (stage is null || stage.StageType != stageType) throw new StageNotFoundException(stageType, appId);

        return stage;
    }

    /// <summary>
    /// Yields null when nothing matches rather than throwing, and takes no lock or tenant filter.
    /// </summary>
    public async Task<Stage> TryGetAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
    {
        return await dbContext.Stages
            .Where(stage => stage.AppId == appId && stage.StageType == stageType)
            .Include(s => s.SuccessfulIngestion)
            .FirstOrDefaultAsync(cancellationToken);
    }

    public async Task<Stage> GetAsync(StageId stageId, CancellationToken cancellationToken)
    {
        var stage = await TenantStages.FirstOrDefaultAsync(s => s.Id == stageId, cancellationToken) ??
                    throw new StageNotFoundException(stageId);

        return stage;
    }

    public async Task<StageId> GetStageIdAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
    {
        var stageId = await TenantStages
                          .Where(stage => stage.AppId == appId && stage.StageType == stageType)
                          .Select(stage => stage.Id)
                          .FirstOrDefaultAsync(cancellationToken);

        // A result equal to StageId.Empty is treated as "no row" and becomes
        // StageNotFoundException.
        if (stageId == StageId.Empty) throw new StageNotFoundException(stageType, appId);
        return stageId;
    }

    public async Task<AppId> GetAppIdAsync(StageId stageId, CancellationToken cancellationToken)
    {
        var appId = await TenantStages.Where(stage => stage.Id == stageId)
                        .Select(stage => stage.AppId)
                        .FirstOrDefaultAsync(cancellationToken);

        // AppId.Empty plays the same "no row" role here as StageId.Empty does in GetStageIdAsync.
        if (appId == AppId.Empty)  throw new StageNotFoundException(stageId);

        return appId;
    }

    /// <summary>
    /// An app with no stages in this tenant gives an empty list, not an exception.
    /// </summary>
    public async Task<IEnumerable<StageId>> GetAllAsync(AppId appId, CancellationToken cancellationToken)
    {
        return await TenantStages.Where(stage => stage.AppId == appId)
                     .Select(stage => stage.Id)
                     .ToListAsync(cancellationToken);
    }

    public async Task<int> UpdateProjectLocationAsync(StageId stageId, string projectLocation, CancellationToken cancellationToken)
    {
        // FirstAsync throws InvalidOperationException when the stage is not in the tenant. Marking
        // the entity Modified writes all of its columns, and the returned count is the number of
        // rows saved.
        var entity = await TenantStages.FirstAsync(s => s.Id == stageId, cancellationToken);
        entity.ProjectLocation = projectLocation;
        dbContext.Entry(entity).State = EntityState.Modified;
        return await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task UpdateSasUrlIfStageExists(StageId stageId, Uri sasUri, CancellationToken cancellationToken)
    {
        var entity = await dbContext.Stages.FirstOrDefaultAsync(s => s.Id == stageId, cancellationToken);
        // A missing stage is a silent no-op here, unlike UpdateAppSasUriAsync, which throws.
        if (entity is null) return;

        entity.SasUri = _dataProtector.Protect(sasUri.AbsoluteUri);
        dbContext.Entry(entity).State = EntityState.Modified;
        await dbContext.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// The return value tells the caller whether a tenant stage was found and updated.
    /// </summary>
    public async Task<bool> UpdateStageStatusAsync(StageId stageId, AppStatus newStatus, CancellationToken cancellationToken)
    {
        var entity = await TenantStages.FirstOrDefaultAsync(s => s.Id == stageId, cancellationToken);
        if (entity is null) return false;

        entity.Status = newStatus;
        dbContext.Entry(entity).State = EntityState.Modified;
        await dbContext.SaveChangesAsync(cancellationToken);

        return true;
    }

    public async Task<AppStatus?> GetStageStatusAsync(StageId stageId, CancellationToken cancellationToken)
    {
        var result = await TenantStages.Where(s => s.Id == stageId)
                                                  .Select(s => s.Status)
                                                  .FirstOrDefaultAsync(cancellationToken);

        // A stored status of AppStatus.Unknown is reported to callers as null.
        return result != AppStatus.Unknown ? result : null;
    }

    public async Task<Uri?> GetAppSasUriAsync(StageId stageId, CancellationToken cancellationToken)
    {
        // Automation Suite deployments throw here, whereas UpdateAppSasUriAsync just reports
        // success there.
        if (environment.IsAutomationSuite()) throw new NotImplementedException("This api is not implemented in Automation Suite");
        // Only stages in the Created status return their SAS URI; stages in any other status yield
        // null.
        var encryptedSasUri = await TenantStages
                                   .Where(s => s.Id == stageId && s.Status == AppStatus.Created)
                                   .Select(a => a.SasUri)
                                   .FirstOrDefaultAsync(cancellationToken);
        if (string.IsNullOrEmpty(encryptedSasUri)) return default;

        // Unprotect must use the same purpose as Protect. A payload that cannot be decrypted makes
        // it throw a CryptographicException.
        var sasUri = _dataProtector.Unprotect(encryptedSasUri);

        return new Uri(sasUri);
    }

    public async Task<bool> UpdateAppSasUriAsync(StageId id, Uri sasUri, CancellationToken cancellationToken)
    {
        // On Automation Suite nothing is written, yet true is returned so callers carry on.
        if (environment.IsAutomationSuite()) return true;

        var stage = await TenantStages.FirstOrDefaultAsync(s => s.Id == id, cancellationToken) ??
                    throw new StageNotFoundException(id);
        stage.SasUri = _dataProtector.Protect(sasUri.AbsoluteUri);
        // Only the SasUri column is flagged, so the update touches that column alone.
        dbContext.Entry(stage).Property(s => s.SasUri).IsModified = true;
        // True only when exactly one row was written.
        return await dbContext.SaveChangesAsync(cancellationToken) == 1;
    }

    public async Task<EltWorkspaceInfo> GetEltWorkspace(StageId id, CancellationToken cancellationToken)
    {
        // SingleAsync throws when the stage is missing from the tenant, and also when more than
        // one row matches.
        return await TenantStages.Where(s => s.Id == id)
            .Select(s => new EltWorkspaceInfo(s.DatasetId, s.DbtDatasinkId))
            .SingleAsync(cancellationToken);
    }

    public async Task<int> DeleteAsync(StageId stageId, CancellationToken cancellationToken)
    {
        Stage? stage = await TenantStages.FirstOrDefaultAsync(a => a.Id == stageId, cancellationToken);
        if (stage is null)
        {
            logger.LogWarning("Stage '{StageId}' is not found", stageId);
            return 0;
        }
        // A stage outside the Deleting status is removed only while its app is Deleting or
        // Deleted. If the app row is missing, appStatus is null and the method returns 0 without
        // deleting.
        if (stage.Status != AppStatus.Deleting)
        {
            // We're only deleting stages that are in state `Deleting`, because by that time
            // they won't be recreated by any running ingestion or processing.
            // If this method was called from the ProcessApps/Delete controller method,
            //     then the stage is probably in state `Deleting`, because of the earlier call in that method,
            //     or in state `Deleted` because the deletion earlier failed.
            // Otherwise, if this method was called from somewhere else in code,
            //     then the code must ensure that the Stage is in state `Deleting` instead of some other state.
            var appStatus = (await dbContext.ProcessApps.FirstOrDefaultAsync(a => a.Id == stage.AppId, cancellationToken))?.Status;
            if (appStatus is AppStatus.Deleting or AppStatus.Deleted)
            {
                // If the stage is not in the state `Deleting`, but the ProcessApp is being deleted,
                //     then we assume that the stage is still being deleted because it may exist in the DB
                //     because the stage table has no foreign key to the ProcessApp,
                //     so the stage must be cleaned up manually.
                logger.LogWarning("Stage '{StageId}' found that was in state '{StageStatus}, but app was in deleting, so continuing", stage.Id, stage.Status);
            }
            else
            {
                return 0;
            }
        }

        // The ingestion references are cleared and saved in their own round trip before the
        // removal, so the delete runs against a row that no longer points at any ingestion.
        stage.SuccessfulIngestion = null;
        stage.LastIngestionId = null;
        await dbContext.SaveChangesAsync(cancellationToken);
        dbContext.Remove(stage);
        // Returns the rows affected by the removal; 0 means nothing was deleted.
        return await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task<string?> GetAppSecretTokenAsync(StageId stageId, CancellationToken cancellationToken)
    {
        // SingleOrDefaultAsync throws InvalidOperationException if more than one tenant stage has
        // this id. The secret itself may still be null.
        var stage = await TenantStages.SingleOrDefaultAsync(a => a.Id == stageId, cancellationToken) ?? throw new StageNotFoundException(stageId);
        return stage.AppSecret;
    }

    public async Task<IDictionary<string, string>?> GetExportedTablesAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
    {
        var ingestion = await TenantStages.Where(stage => stage.AppId == appId && stage.StageType == stageType)
                       .Select(s => s.SuccessfulIngestion)
                       .FirstOrDefaultAsync(cancellationToken);

        // Null at any step, whether no stage, no successful ingestion, or no details, yields null.
        MaterializationDetailsDto? details = ingestion?.DetailsJson?.MaterializationDetails;
        return details?.ExportedTables;
    }

    public async Task<StageType> GetStageType(StageId stageId, CancellationToken cancellationToken)
    {
        var stage = await TenantStages.SingleOrDefaultAsync(a => a.Id == stageId, cancellationToken) ?? throw new StageNotFoundException(stageId);

        return stage.StageType;
    }

    public async Task<IEnumerable<DatasetId>> GetDatasetIdsForUser(PrincipalId userId, CancellationToken cancellationToken)
    {
        // Each stage is paired with every permission on its app, and pairs are kept when the user
        // has at least one action and the stage has a dataset. There is no Distinct, so one
        // dataset id can appear several times if the same app holds several permission rows for
        // the user.
        var datasetIds = await TenantStages
                       .SelectMany(stage => stage.App.Permissions,
                            (stage, permission) => new
                            {
                                Stage = stage,
                                Permission = permission
                            })
                       .Where(sp => sp.Permission.UserId == userId)
                       .Where(sp => sp.Permission.Actions != ProcessAppActions.None)
                       .Where(sp => sp.Stage.DatasetId.HasValue)
                       .Select(sp => sp.Stage.DatasetId!.Value)
                       .ToListAsync(cancellationToken);

        return datasetIds;
    }

    public async Task<StageIds> GetStageIdsAsync(AppId id, CancellationToken cancellationToken)
    {
        // ToDictionaryAsync throws ArgumentException if an app has two stages of the same type.
        var stages = await TenantStages.Where(s => s.AppId == id)
                               .Select(s => new
                               {
                                   s.Id,
                                   s.StageType
                               }).ToDictionaryAsync(s => s.StageType, s => s, cancellationToken);
        // No stages in the tenant is reported as a missing app, not a missing stage.
        if (stages.Count == 0) throw new AppNotFoundException(id);
        // The Dev stage is optional and becomes null when absent.
        StageId? developmentStage = stages.TryGetValue(StageType.Dev, out var devStage) ? devStage.Id : null;
        // The indexer throws KeyNotFoundException when an app has stages but none of them is
        // Published.
        var productionStage = stages[StageType.Published];
        return new StageIds(developmentStage, productionStage.Id);
    }

    /// <summary>
    /// Null covers both a missing stage and a stage whose columns were never stored.
    /// </summary>
    public Task<DatabaseColumnsDto?> GetDbtDatabaseColumnsAsync(StageId stageId, CancellationToken cancellationToken)
        => TenantStages.Where(s => s.Id == stageId)
            .Select(s => s.DbtDatabaseColumns)
            .FirstOrDefaultAsync(cancellationToken);

    public Task<DatabaseColumnsDto?> GetDbtDatabaseColumnsAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
        => TenantStages.Where(s => s.AppId == appId && s.StageType == stageType)
            .Select(s => s.DbtDatabaseColumns)
            .FirstOrDefaultAsync(cancellationToken);

    /// <summary>
    /// Passing null clears the stored columns, and only that property is flagged for the update.
    /// </summary>
    public async Task UpdateDbtDatabaseColumnsAsync(StageId stageId, DatabaseColumnsDto? dbtDatabaseColumns, CancellationToken cancellationToken)
    {
        var stage = await TenantStages.Where(s => s.Id == stageId).FirstOrDefaultAsync(cancellationToken) ?? throw new StageNotFoundException(stageId);
        stage.DbtDatabaseColumns = dbtDatabaseColumns;
        dbContext.Entry(stage).Property(x => x.DbtDatabaseColumns).IsModified = true;

        await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task UpdateDbtDatasinkId(StageId stageId, DatasinkId datasinkId, CancellationToken cancellationToken)
    {
        // Reuses the tenant-scoped GetAsync, so an unknown id throws StageNotFoundException.
        var stage = await GetAsync(stageId, cancellationToken);
        stage.DbtDatasinkId = datasinkId;
        dbContext.Entry(stage).State = EntityState.Modified;
        await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task UpdateStageAppId(StageId stageId, AppId newAppId, CancellationToken cancellationToken)
    {
        // FirstAsync throws when the stage is not in the tenant. Changing AppId moves the stage
        // under another app.
        var entity = await TenantStages.FirstAsync(s => s.Id == stageId, cancellationToken);
        entity.AppId = newAppId;
        dbContext.Entry(entity).State = EntityState.Modified;
        await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task UpdateConnectionAsync(StageId stageId, ConnectionId connectionId, ConnectionType connectionType, CancellationToken cancellationToken)
    {
        var stage = await TenantStages.Where(s => s.Id == stageId).FirstOrDefaultAsync(cancellationToken);
        // A missing stage is ignored quietly; the change is picked up by change tracking because
        // the loaded entity is already tracked.
        if (stage is null) return;
        switch (connectionType)
        {
            case ConnectionType.Source:
                stage.SourceConnectionId = connectionId;
                break;
            case ConnectionType.Target:
                stage.TargetConnectionId = connectionId;
                break;
            default:
                // Any connection type other than Source or Target is rejected before anything is
                // saved.
                throw new ArgumentException(null, nameof(connectionType));
        }

        await dbContext.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// The caller passes in the Stage instance, and only the TransactionsETag column is flagged for
    /// the update.
    /// </summary>
    public async Task UpdateTransactionsEtagAsync(Stage stage, long etag, CancellationToken cancellationToken)
    {
        stage.TransactionsETag = etag;
        dbContext.Entry(stage).Property(x => x.TransactionsETag).IsModified = true;
        await dbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task UpdateLatestAppliedMapping(StageId stageId,
                                                 string? dataMappingOptional,
                                                 CancellationToken cancellationToken)
    {
        // Find looks at entities this context already tracks before it queries the database. It
        // runs synchronously and does not apply the tenant filter.
        var stage = dbContext.Stages.Find(stageId)
                     ?? throw new StageNotFoundException(stageId);
        stage.LatestAppliedMapping = dataMappingOptional;
        dbContext.Entry(stage).Property(x => x.LatestAppliedMapping).IsModified = true;
        await dbContext.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// The SaveChangesAsync task is returned without awaiting it, so exceptions from saving surface
    /// where the caller awaits the result.
    /// </summary>
    public Task UpdateProcessTreeIdAsync(StageId stageId, ProcessTreeId processTreeId, CancellationToken cancellationToken)
    {
        var stage = dbContext.Stages.Find(stageId)
                    ?? throw new StageNotFoundException(stageId);
        stage.ProcessTreeId = processTreeId;
        dbContext.Entry(stage).Property(x => x.ProcessTreeId).IsModified = true;
        return dbContext.SaveChangesAsync(cancellationToken);
    }
}
