/*
 * Stores and queries extraction records in the metadata database through Entity Framework, and
 * keeps each stage's LastExtractionId in step when extractions are added, cloned or hard-deleted.
 * Some reads are narrowed with the provider's current tenant id, while the status queries and
 * lookups by id apply no tenant narrowing. Multi-step deletes and the batch status write-back run
 * inside serializable transactions through the duration tracker. Several reads project each
 * extraction together with its stage, app, connection and tenant values into one combined record.
 * The parameter conversion parses stored JSON, turns dates into Unix seconds and fills missing
 * table field metadata from the connection's stored tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Middleware;
using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Services.TransactionDurationTracker;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

/// <summary>
/// All methods share one context, so an entity loaded through GetByIdAsync stays tracked and the
/// update methods persist changes simply by calling SaveChangesAsync on that same context.
/// </summary>
public class ExtractionRepository : IExtractionRepository
{
    private readonly MetadataDbContext _context;
    private readonly ITenantIdProvider _tenantIdProvider;
    private readonly ITransactionDurationTrackerService _transactionDurationTracker;

    public ExtractionRepository(MetadataDbContext context, ITenantIdProvider tenantIdProvider,
        ITransactionDurationTrackerService transactionDurationTracker)
    {
        _context = context;
        _tenantIdProvider = tenantIdProvider;
        _transactionDurationTracker = transactionDurationTracker;
    }

    /// <summary>
    /// Built again on every access, so each query applies WithTenantId with whatever tenant id the
    /// provider returns at that moment.
    /// </summary>
    private IQueryable<Extraction> TenantExtractions => _context.Extractions.WithTenantId(_tenantIdProvider.GetTenantId());

    /// <summary>
    /// Expects a non-empty list whose first item names the stage: an empty list throws on index
    /// zero, and only the first item's id becomes the stage's LastExtractionId even if later items
    /// belong to other stages.
    /// </summary>
    public async Task AddAsync(List<Extraction> extractions, CancellationToken cancellationToken)
    {
        try
        {
            // The range is only tracked here and nothing is written until the single save below.
            // If FirstAsync finds no stage it throws, and no rows are stored.
            await _context.Extractions.AddRangeAsync(extractions, cancellationToken);

            // update the last extraction id on the stage
            var stage = await _context.Stages.Where(s => s.Id == extractions[0].StageId).FirstAsync(cancellationToken);

            stage.LastExtractionId = extractions[0].Id;

            await _context.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException e) when (e.IsUniqueConstraintViolation())
        {
            // Unique constraint violations raised by the save surface as the domain duplicate
            // exception; any other database update error propagates unchanged.
            throw new ExtractionDuplicateException();
        }
    }

    /// <summary>
    /// Copies only the source stage's latest extraction to the target stage under a new id, keeping
    /// tenant, source connection, parameters and status and stamping both times with the current
    /// UTC time. Fields not set here, such as the destination connection, job id and name, retry
    /// count and failure reason, take their defaults. Nothing happens when the source has no latest
    /// extraction or that row is gone. Going through AddAsync makes the copy the target stage's
    /// LastExtractionId.
    /// </summary>
    public async Task CloneAsync(Stage sourceStage, Stage targetStage, CancellationToken cancellationToken)
    {
        if (!sourceStage.LastExtractionId.HasValue)
        {
            return;
        }

        var extraction = await GetByIdAsync(sourceStage.LastExtractionId.Value, cancellationToken);

        if (extraction is null)
        {
            return;
        }

        var extractions = new List<Extraction>
        {
            new()
            {
                Id = ExtractionId.New(),
                Tenant = extraction.Tenant,
                StageId = targetStage.Id,
                SourceConnectionId = extraction.SourceConnectionId,
                Parameters = extraction.Parameters,
                LastUpdated = DateTime.UtcNow,
                CreationTime = DateTime.UtcNow,
                Status = extraction.Status,
                IsDeleted = false,
            },
        };

        await AddAsync(extractions, cancellationToken);
    }

    /// <summary>
    /// Returns false when no extraction has the id. Otherwise it hard-deletes the row. The stage
    /// pointer is cleared only if it still names this extraction, so a stage already pointing at a
    /// newer one keeps it. The lookup, pointer change and removal commit together in one
    /// serializable transaction.
    /// </summary>
    public async Task<bool> DeleteAsync(ExtractionId id, CancellationToken cancellationToken)
    {
        return await _transactionDurationTracker.ExecuteInTransactionAsync(async cancellationToken =>
        {
            var extraction = await GetByIdAsync(id, cancellationToken);

            if (extraction is null)
            {
                return false;
            }

            // also remove last extraction id on associated stage
            var stage = await _context.Stages.FindAsync([extraction.StageId], cancellationToken);

            if (stage is not null && stage.LastExtractionId == id)
            {
                stage.LastExtractionId = null;
            }

            _context.Extractions.Remove(extraction);
            await _context.SaveChangesAsync(cancellationToken);

            return true;
        }, System.Data.IsolationLevel.Serializable, cancellationToken);
    }

    /// <summary>
    /// Hard-deletes every extraction of the given tenant with set-based statements that run at once
    /// and bypass change tracking. It then nulls LastExtractionId on any stage that pointed at one
    /// of them. The ids are read first so the stage update can still match them after the rows are
    /// gone. A tenant with no extractions yields an empty list and neither statement changes
    /// anything.
    /// </summary>
    public async Task DeleteByTenantIdAsync(TenantId tenantId, CancellationToken cancellationToken)
    {
        await _transactionDurationTracker.ExecuteInTransactionAsync(async cancellationToken =>
        {
            var extractionsIds = await _context.Extractions
                                               .WithTenantId(tenantId)
                                               .Select(x => x.Id)
                                               .ToListAsync(cancellationToken);

            await _context.Extractions
                          .Where(extraction => extractionsIds.Contains(extraction.Id))
                          .ExecuteDeleteAsync(cancellationToken);

            // Reset last extraction id on associated stages
            await _context.Stages.Where(stage => stage.LastExtractionId != null && extractionsIds.Contains(stage.LastExtractionId.Value))
                .ExecuteUpdateAsync(setters => setters.SetProperty(stage => stage.LastExtractionId, (ExtractionId?)null), cancellationToken);
        }, System.Data.IsolationLevel.Serializable, cancellationToken);
    }

    /// <summary>
    /// Returns a tracked entity, reusing one the context already tracks without querying, so
    /// callers can modify it and save. No tenant narrowing is applied.
    /// </summary>
    public Task<Extraction?> GetByIdAsync(ExtractionId id, CancellationToken cancellationToken) =>
        _context.Extractions.FindAsync([id], cancellationToken).AsTask();

    /// <summary>
    /// Matches the connection on either the source or the destination side, within the current
    /// tenant, and skips rows without a job name. Duplicate names are not removed.
    /// </summary>
    public async Task<IEnumerable<ExtractionServiceJobName>> GetExtractionJobNamesForConnectionAsync(ConnectionId connectionId, CancellationToken cancellationToken) =>
        await TenantExtractions
            .AsNoTracking()
            .Where(x => x.SourceConnectionId == connectionId || x.DestinationConnectionId == connectionId)
            .Where(x => x.ExtractionServiceJobName != null)
            .Select(x => x.ExtractionServiceJobName!.Value)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// Takes the tenant from the argument rather than the provider, so it can list job names for a
    /// tenant other than the current one.
    /// </summary>
    public async Task<IEnumerable<ExtractionServiceJobName>> GetExtractionJobNamesForTenantAsync(TenantId tenantId,
        CancellationToken cancellationToken) =>
        await _context.Extractions
            .AsNoTracking()
            .WithTenantId(tenantId)
            .Where(x => x.ExtractionServiceJobName != null)
            .Select(x => x.ExtractionServiceJobName!.Value)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// Applies neither a tenant filter nor an IsDeleted filter, so it returns matching rows from
    /// all tenants, soft-deleted ones included. The stage, app, connection and tenant values are
    /// read in the same query through the navigations.
    /// </summary>
    public async Task<IEnumerable<ExtractionWithProperty>>
        GetExtractionByStatus(ExtractionStatus status, AppStatus stageStatus, CancellationToken cancellationToken)
    {
        var extractions = await _context.Extractions
            .AsNoTracking()
            .Where(x => x.Status == status)
            .Where(x => x.Stage!.Status == stageStatus)
            .Select(x => new ExtractionWithProperty
            {
                Extraction = x,
                StageType = x.Stage!.StageType,
                AppId = x.Stage.AppId,
                AppTypeKey = x.Stage!.App!.AppTypeKey!,
                LastIngestionId = x.Stage.LastIngestionId,
                ProcessTreeId = x.Stage.ProcessTreeId,
                SourceType = x.SourceConnection!.Type,
                OrganizationId = x.AppTenant!.OrganizationId,
                TenantId = x.Tenant,
                StageId = x.Stage.Id
            })
            .ToListAsync(cancellationToken);

        return extractions;
    }

    /// <summary>
    /// Does nothing when the id is unknown. It stamps LastUpdated in UTC together with the job id
    /// and name.
    /// </summary>
    public async Task UpdateExtractionServiceJobDataAsync(ExtractionId id, ExtractionServiceJobId extractionServiceJobId,
        ExtractionServiceJobName extractionServiceJobName, CancellationToken cancellationToken)
    {
        var extraction = await GetByIdAsync(id, cancellationToken);

        if (extraction is not null)
        {
            extraction.ExtractionServiceJobId = extractionServiceJobId;
            extraction.ExtractionServiceJobName = extractionServiceJobName;
            extraction.LastUpdated = DateTime.UtcNow;

            await _context.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Always sets the status, LastUpdated and RetryCount, but appends to FailureReason only under
    /// the rule below. An unknown id is ignored.
    /// </summary>
    public async Task UpdateStatusAsync(ExtractionId id, ExtractionStatus newStatus, string? failureReason, int retryCount,
        CancellationToken cancellationToken)
    {
        var extraction = await GetByIdAsync(id, cancellationToken);

        if (extraction is not null)
        {
            extraction.Status = newStatus;
            extraction.LastUpdated = DateTime.UtcNow;

            // A non-empty reason is appended unless it repeats the stored non-zero retry count,
            // and NonRetryableError is always appended. For example, with stored RetryCount 2 and
            // reason A, a call with count 2 and reason B leaves A, while count 3 gives "A | Retry
            // number 3: B". A count of 0 always appends.
            if (!string.IsNullOrEmpty(failureReason)
                && (!(retryCount != 0 && extraction.RetryCount == retryCount) || newStatus == ExtractionStatus.NonRetryableError))
            {
                var extendedFailureReason = $"Retry number {retryCount}: {failureReason}";
                var newFailureReason = string.IsNullOrEmpty(extraction.FailureReason)
                    ? extendedFailureReason
                    : $"{extraction.FailureReason} | {extendedFailureReason}";
                // Keeps the first 1023 characters, so once the history is long it is the newest
                // text that is cut. A 1100-character result loses its last 77 characters.
                var truncatedFailureReason = newFailureReason?[..Math.Min(1023, newFailureReason.Length)];
                extraction.FailureReason = truncatedFailureReason;
            }

            // Stored even when the reason was skipped, so a later call with the same count is
            // treated as a repeat.
            extraction.RetryCount = retryCount;
            await _context.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Stores the string as given, without JSON validation, and leaves LastUpdated unchanged. An
    /// unknown id is ignored.
    /// </summary>
    public async Task UpdateExtractionParametersAsync(ExtractionId id, string parameters, CancellationToken cancellationToken)
    {
        var extraction = await GetByIdAsync(id, cancellationToken);

        if (extraction is not null)
        {
            extraction.Parameters = parameters;
            await _context.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Returns true only when both the extraction and the connection row exist. The connection is
    /// looked up only to confirm that it exists, and its own type is not compared with
    /// connectionType. Source sets the source id and Target sets the destination id. Any type for
    /// which IsOnPrem holds also sets the source id after the switch. Other types change nothing
    /// but still save and return true.
    /// </summary>
    public async Task<bool> UpdateConnectionAsync(ExtractionId id, ConnectionId connectionId,
        ConnectionType connectionType,
        CancellationToken cancellationToken)
    {
        var extraction = await GetByIdAsync(id, cancellationToken);
        var connection = await _context.Connections.FindAsync([connectionId], cancellationToken);

        if (extraction is not null && connection is not null)
        {
            switch (connectionType)
            {
                case ConnectionType.Source:
                    extraction.SourceConnectionId = connectionId;
                    break;
                case ConnectionType.Target:
                    extraction.DestinationConnectionId = connectionId;
                    break;
            }

            if (connectionType.IsOnPrem())
            {
                extraction.SourceConnectionId = connectionId;
            }

            await _context.SaveChangesAsync(cancellationToken);
            return true;
        }

        return false;
    }

    public async Task<IEnumerable<ExtractionWithProperty>> GetExtractionsByConnectionHavingStatusAsync(ConnectionId connectionId,
        IEnumerable<ExtractionStatus> statuses, AppStatus stageStatus,
        CancellationToken cancellationToken)
    {
        // Step one, within the current tenant: collect the stages that have a non-deleted
        // extraction from this connection in one of the given statuses, on a stage in stageStatus.
        // The ids are materialized so the next query can send them as a parameter list.
        var stagesWithStatusExtractions = await TenantExtractions
            .AsNoTracking()
            .Where(x => x.SourceConnectionId == connectionId)
            .Where(x => statuses.Contains(x.Status))
            .Where(x => !x.IsDeleted)
            .Where(x => x.Stage!.Status == stageStatus)
            .Select(x => x.StageId)
            .Distinct()
            .ToListAsync(cancellationToken);

        // Step two returns every non-deleted extraction from this connection on those stages,
        // whatever its status. With statuses {X}, a stage holding one extraction in X and one in Y
        // returns both.
        var extractions = await TenantExtractions
            .AsNoTracking()
            .Where(x => stagesWithStatusExtractions.Contains(x.StageId))
            .Where(x => !x.IsDeleted)
            .Where(x => x.SourceConnectionId == connectionId)
            .Select(x => new ExtractionWithProperty
            {
                Extraction = x,
                StageType = x.Stage!.StageType,
                AppId = x.Stage.AppId,
                AppTypeKey = x.Stage!.App!.AppTypeKey!,
                LastIngestionId = x.Stage.LastIngestionId,
                ProcessTreeId = x.Stage.ProcessTreeId,
                SourceType = x.SourceConnection!.Type,
                OrganizationId = x.AppTenant!.OrganizationId,
                TenantId = x.Tenant,
                StageId = x.Stage.Id
            })
            .ToListAsync(cancellationToken);

        return extractions;
    }

    /// <summary>
    /// Same two-step shape as above, but across all tenants and connections. `!x.IsDeleted ==
    /// !isDeleted` equals `x.IsDeleted == isDeleted`, so passing true selects only soft-deleted
    /// rows in both steps.
    /// </summary>
    public async Task<IEnumerable<ExtractionWithProperty>> GetExtractionsWithStageHavingStatusAsync(ExtractionStatus status, AppStatus stageStatus,
        CancellationToken cancellationToken, bool isDeleted = false)
    {
        var stagesWithStatusExtractions = await _context.Extractions
            .AsNoTracking()
            .Where(x => x.Status == status)
            .Where(x => !x.IsDeleted == !isDeleted)
            .Where(x => x.Stage!.Status == stageStatus)
            .Select(x => x.StageId)
            .Distinct()
            .ToListAsync(cancellationToken);

        var extractions = await _context.Extractions
            .AsNoTracking()
            .Where(x => stagesWithStatusExtractions.Contains(x.StageId))
            .Where(x => !x.IsDeleted == !isDeleted)
            .Select(x => new ExtractionWithProperty
            {
                Extraction = x,
                StageType = x.Stage!.StageType,
                AppId = x.Stage.AppId,
                AppTypeKey = x.Stage!.App!.AppTypeKey!,
                LastIngestionId = x.Stage.LastIngestionId,
                ProcessTreeId = x.Stage.ProcessTreeId,
                SourceType = x.SourceConnection!.Type,
                OrganizationId = x.AppTenant!.OrganizationId,
                TenantId = x.Tenant,
                StageId = x.Stage.Id
            })
            .ToListAsync(cancellationToken);

        return extractions;
    }

    /// <summary>
    /// The default false hides soft-deleted rows, while true returns only soft-deleted rows. No
    /// tenant narrowing is applied.
    /// </summary>
    public async Task<IEnumerable<ExtractionWithProperty>> GetExtractionsByStageAsync(StageId stageId, CancellationToken cancellationToken,
        bool isDeleted = false)
    {
        var extractions = await _context.Extractions
            .AsNoTracking()
            .Where(x => x.StageId == stageId)
            .Where(x => x.IsDeleted == isDeleted)
            .Select(x => new ExtractionWithProperty
            {
                Extraction = x,
                StageType = x.Stage!.StageType,
                AppId = x.Stage.AppId,
                AppTypeKey = x.Stage!.App!.AppTypeKey!,
                LastIngestionId = x.Stage.LastIngestionId,
                ProcessTreeId = x.Stage.ProcessTreeId,
                SourceType = x.SourceConnection!.Type,
                OrganizationId = x.AppTenant!.OrganizationId,
                TenantId = x.Tenant,
                StageId = x.Stage.Id
            })
            .ToListAsync(cancellationToken);

        return extractions;
    }

    /// <summary>
    /// Soft-deletes all of the stage's extractions in the current tenant with one UPDATE that runs
    /// at once. Entities already tracked by the context are not refreshed, and the stage's
    /// LastExtractionId is left as it is.
    /// </summary>
    public async Task MarkExtractionsAsDeletedAsync(StageId stageId, CancellationToken cancellationToken)
    {
        await TenantExtractions
            .Where(e => e.StageId == stageId)
            .ExecuteUpdateAsync(setters => setters.SetProperty(extraction => extraction.IsDeleted, true), cancellationToken);
    }

    /// <summary>
    /// Writes back only the extractions the tracker reports as updated, each through
    /// UpdateStatusAsync, so the retry and failure-reason rules there apply. All writes share one
    /// serializable transaction.
    /// </summary>
    public async Task UpdateExtractionsAsync(StageExtractionTracker stageTracker, CancellationToken ctx)
    {
        await _transactionDurationTracker.ExecuteInTransactionAsync(async (CancellationToken cancellationToken) =>
        {
            foreach (var ewp in stageTracker.ExtractionWithPropertiesList)
            {
                var e = ewp.Extraction;

                if (stageTracker.IfExtractionUpdated(e.Id))
                {
                    await UpdateStatusAsync(e.Id, e.Status, e.FailureReason, e.RetryCount, ctx);
                }
            }
        }, System.Data.IsolationLevel.Serializable, ctx);
    }

    /// <summary>
    /// Returns null unless the extraction has parameters, a SourceConnection with an integration
    /// service connection id, and JSON that deserializes to a non-null object. A
    /// JsonSerializationException also yields null, while other JSON errors propagate.
    /// </summary>
    public async Task<ConfigurableExtractionParametersDto?> FromExtractionAsync(Extraction? extraction, CancellationToken cancellationToken)
    {
        if (extraction is not { Parameters: not null, SourceConnection: not null } ||
            !extraction.SourceConnection.IntegrationServiceConnectionId.HasValue)
            return null;

        ExtractionParametersDto? parameters;

        try
        {
            parameters = JsonConvert.DeserializeObject<ExtractionParametersDto>(extraction.Parameters);
        }
        catch (JsonSerializationException) // The Parameters property was set to an older or broken format
        {
            return null;
        }

        if (parameters is null)
            return null;

        var startDateTimestamp = ((DateTimeOffset)parameters.ExtractedDataStartDate).ToUnixTimeSeconds();
        // The end is one day before the stored end date, or one day before now when none is set.
        // An end at Unix time 864000 gives 777600.
        var endDateTimestamp = (parameters.ExtractedDataEndDate ?? DateTimeOffset.UtcNow).AddDays(-1).ToUnixTimeSeconds();
        var sourceSettings = parameters.SourceSettings;
        // A missing schedule start defaults to the current UTC time.
        var scheduleStartDateTimestamp = ((DateTimeOffset)(parameters.ScheduleStartDate ?? DateTime.UtcNow)).ToUnixTimeSeconds();

        // Copied into new dictionaries so filling in fields replaces entries there and not in the
        // parsed DTO's collections.
        var extractionTables = parameters.RequiredTables.ToDictionary();
        extractionTables = await PopulateExtractionTableFieldsAsync(extractionTables, extraction, cancellationToken);

        var extractionAdditionalTables = parameters.AdditionalTables.ToDictionary();
        extractionAdditionalTables = await PopulateExtractionTableFieldsAsync(extractionAdditionalTables, extraction, cancellationToken);

        return new ConfigurableExtractionParametersDto
        {
            ConnectionId = extraction.SourceConnection.IntegrationServiceConnectionId.Value,
            ExtractionSettings = new ExtractionSettingsDto(
                startDateTimestamp,
                endDateTimestamp,
                sourceSettings,
                parameters.ScheduledCron,
                scheduleStartDateTimestamp,
                parameters.IsIncremental,
                parameters.ConnectorKey
            ),
            ExtractionTables = extractionTables,
            ExtractionAdditionalTables = extractionAdditionalTables
        };
    }

    /// <summary>
    /// Loads the source connection's stored tables once, then fills gaps in field metadata table by
    /// table. Tables with no fields, with every field already complete, or with no connection table
    /// whose name matches SourceName case-insensitively are left as they are. Changes and returns
    /// the dictionary passed in.
    /// </summary>
    private async Task<Dictionary<string, ExtractionTable>> PopulateExtractionTableFieldsAsync(Dictionary<string, ExtractionTable> extractionTables,
        Extraction extraction, CancellationToken cancellationToken)
    {
        var connectionTables = await _context.ConnectionTables
                                             .AsNoTracking()
                                             .Where(ct => ct.ConnectionId == extraction.SourceConnection!.Id)
                                             .ToListAsync(cancellationToken);

        // Iterates a snapshot list because entries of the dictionary are replaced inside the loop.
        foreach (var (tableName, extractionTable) in extractionTables.ToList())
        {
            if (extractionTable.Fields is null) // No fields to populate
                continue;

            var needsPopulation = extractionTable.Fields.Any(f => f.DataType is null || f.DestinationName is null);

            if (!needsPopulation)
                continue;

            // If several stored tables differ only in letter case, only the first match is used.
            var connectionTable = connectionTables.FirstOrDefault(ct => ct.Name.Equals(extractionTable.SourceName, StringComparison.OrdinalIgnoreCase));

            if (connectionTable is null)
                continue;

            var fields = new HashSet<ExtractionField>();

            foreach (var field in extractionTable.Fields)
            {
                // A missing destination name becomes the field's own name. A missing data type
                // comes from the connection table's metadata for that field name, and stays null
                // if the metadata, its field map or that entry is absent.
                var populatedField = field with
                {
                    DestinationName = field.DestinationName ?? field.Name,
                    DataType = field.DataType ?? connectionTable.Metadata?.Fields?.TryGetValue(field.Name, null)?.DataType
                };

                // Collected in a set, so fields that are equal after filling are kept once.
                fields.Add(populatedField);
            }

            var populatedExtractionTable = extractionTable with { Fields = fields };
            // Replaces the whole entry with a copy carrying the new field set; tables that were
            // skipped keep their original values.
            extractionTables[tableName] = populatedExtractionTable;
        }

        return extractionTables;
    }
}
