/*
 * Persists and queries integrated-extractor connection records and their per-table metadata
 * through an Entity Framework Core context. Lookups by external connection ids and the paged
 * listing are scoped to the current tenant through the tenant id provider, while lookups by
 * primary key go straight to the context. Update methods first load a tracked entity with
 * GetByIdAsync, assign fields only where the new value differs, then call SaveChangesAsync on the
 * same shared context. Deletions run inside the transaction duration tracker, and
 * unique-constraint failures on insert are turned either into a duplicate-name exception or, for
 * tables, into a retry.
 */
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Middleware;
using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Services.TransactionDurationTracker;
using ConnectionStatus = UiPath.ProcessMining.Core.Model.IntegratedExtractors.ConnectionStatus;
using ConnectionType = UiPath.ProcessMining.Core.Model.IntegratedExtractors.ConnectionType;
using ConnectionTableDto = UiPath.ProcessMining.Core.Model.IntegratedExtractors.ConnectionTableDto;
using ConnectionTablesDto = UiPath.ProcessMining.Core.Model.IntegratedExtractors.ConnectionTablesDto;

namespace UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

public class ConnectionRepository : IConnectionRepository
{
    private readonly MetadataDbContext context;
    private readonly ITenantIdProvider tenantIdProvider;
    private readonly ITransactionDurationTrackerService transactionDurationTracker;

    public ConnectionRepository(MetadataDbContext context, ITenantIdProvider tenantIdProvider, ITransactionDurationTrackerService transactionDurationTracker)
    {
        this.context = context;
        this.tenantIdProvider = tenantIdProvider;
        this.transactionDurationTracker = transactionDurationTracker;
    }

    /// <summary>
    /// Re-evaluated on each access, so the tenant id is read from the provider when each query is
    /// built.
    /// </summary>
    private IQueryable<Connection> TenantConnections => context.Connections.WithTenantId(tenantIdProvider.GetTenantId());

    /// <summary>
    /// FindAsync searches by primary key and can return an instance the context already tracks; no
    /// tenant filter applies here, unlike the two lookups below. The result is tracked, so the
    /// update methods rely on it for their changes to be saved.
    /// </summary>
    public Task<Connection?> GetByIdAsync(ConnectionId id, CancellationToken cancellationToken)
        => context.Connections.FindAsync([id], cancellationToken).AsTask();

    public Task<Connection?> GetByIntegrationServiceConnectionIdAsync(IntegrationServiceConnectionId id, CancellationToken cancellationToken)
        => TenantConnections.FirstOrDefaultAsync(c => c.IntegrationServiceConnectionId == id, cancellationToken);

    public Task<Connection?> GetByExtractionServiceConnectionIdAsync(ExtractionServiceConnectionId id, CancellationToken cancellationToken)
        => TenantConnections.FirstOrDefaultAsync(c => c.ExtractionServiceConnectionId == id, cancellationToken);

    /// <summary>
    /// Filters by the passed tenant id rather than the provider's, and AsNoTracking keeps the
    /// returned entities out of later saves.
    /// </summary>
    public async Task<IEnumerable<Connection>> GetByTenantIdAsync(TenantId tenantId, CancellationToken cancellationToken)
    {
        return await context.Connections
            .WithTenantId(tenantId)
            .AsNoTracking()
            .ToListAsync(cancellationToken);
    }

    public async Task AddAsync(Connection connection, CancellationToken cancellationToken)
    {
        try
        {
            await context.Connections.AddAsync(connection, cancellationToken);
            await context.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException ex) when (DatabaseExceptionsExtensions.IsUniqueConstraintViolation(ex))
        {
            // Only a violation whose inner message names the tenant/name index becomes
            // DuplicateConnectionNameException; any other unique violation is rethrown with its
            // original stack, and non-unique DbUpdateExceptions never reach this block.
            if (IsDuplicateNameException(ex))
            {
                throw new DuplicateConnectionNameException();
            }

            throw;
        }
    }

    public async Task<bool> UpdateAgentConnectionAsync(
        ConnectionId id,
        string? name,
        string? version,
        ConnectionStatus status,
        ConnectionTablesDto? tables,
        CancellationToken cancellationToken)
    {
        // A missing connection returns false. A null name, version or tables means keep the
        // existing value, while status is always applied.
        var connection = await GetByIdAsync(id, cancellationToken);
        if (connection == null)
        {
            return false;
        }

        if (name != null && connection.Name != name)
        {
            connection.Name = name;
        }

        if (version != null && connection.Version != version)
        {
            connection.Version = version;
        }

        if (connection.Status != status)
        {
            connection.Status = status;
        }

        // MetadataUpdatedAt moves only when the tables value compares unequal, whereas LastUpdated
        // below is stamped on every call that finds the connection, so a save is issued even when
        // nothing else changed.
        if (tables != null && connection.Tables != tables)
        {
            connection.Tables = tables;
            connection.MetadataUpdatedAt = DateTimeOffset.UtcNow;
        }

        connection.LastUpdated = DateTime.UtcNow;

        await context.SaveChangesAsync(cancellationToken);
        return true;
    }

    public async Task<bool> UpdateStatusAsync(
        ConnectionId id,
        ConnectionStatus newStatus,
        CancellationToken cancellationToken,
        bool forceUpdate = false)
    {
        var connection = await GetByIdAsync(id, cancellationToken);
        if (connection == null)
        {
            return false;
        }

        // Without forceUpdate an unchanged status skips the save and leaves LastUpdated alone, yet
        // true is still returned because the connection exists; forceUpdate rewrites the same
        // status to refresh LastUpdated.
        if (connection.Status != newStatus || forceUpdate)
        {
            connection.Status = newStatus;
            connection.LastUpdated = DateTime.UtcNow;
            await context.SaveChangesAsync(cancellationToken);
        }

        return true;
    }

    public async Task UpdateMetadataAsync(
        ConnectionId id,
        ConnectionTablesDto tables,
        string? incrementalMetadata,
        CancellationToken cancellationToken)
    {
        var connection = await GetByIdAsync(id, cancellationToken);
        // A missing connection and unchanged metadata are both silent no-ops. A change in
        // incremental metadata alone is enough to rewrite the tables and bump both timestamps.
        if (connection != null && (connection.Tables != tables || connection.IncrementalMetadata != incrementalMetadata))
        {
            connection.Tables = tables;
            connection.IncrementalMetadata = incrementalMetadata;
            connection.MetadataUpdatedAt = DateTimeOffset.UtcNow;
            connection.LastUpdated = DateTime.UtcNow;
            await context.SaveChangesAsync(cancellationToken);
        }
    }

    public async Task<bool> DeleteAsync(ConnectionId id, CancellationToken cancellationToken)
    {
        // A missing connection returns false without opening a transaction.
        var connection = await GetByIdAsync(id, cancellationToken);
        if (connection == null)
            return false;

        await transactionDurationTracker.ExecuteInTransactionAsync(async cancellationToken =>
        {
            context.Connections.Remove(connection);
            await context.SaveChangesAsync(cancellationToken);
        }, cancellationToken: cancellationToken);

        return true;
    }

    public async Task DeleteByTenantIdAsync(TenantId tenantId, CancellationToken cancellationToken)
    {
        // Only builds the query; RemoveRange inside the transaction enumerates it, loading the
        // tenant's connections and marking them deleted.
        var tenantConnections = context.Connections.WithTenantId(tenantId);

        // App ids are read before the transaction. Inside it, each app's association rows are
        // loaded and removed before the connections, and a single SaveChangesAsync commits every
        // removal together.
        var tenantApps = await context.ProcessApps
            .AsNoTracking()
            .Where(a => a.Tenant == tenantId)
            .Select(a => a.Id)
            .ToListAsync(cancellationToken);

        await transactionDurationTracker.ExecuteInTransactionAsync(async cancellationToken =>
        {
            foreach (var app in tenantApps)
            {
                var associations = await context.ProcessAppConnections.Where(pac => pac.ProcessAppId == app).ToListAsync(cancellationToken);
                context.ProcessAppConnections.RemoveRange(associations);
            }

            context.Connections.RemoveRange(tenantConnections);
            await context.SaveChangesAsync(cancellationToken);
        }, cancellationToken: cancellationToken);
    }

    public async Task<(IEnumerable<Connection> Connections, int TotalConnections)> GetConnectionsAsync(
        int pageNumber,
        int pageSize,
        ConnectionType[]? types,
        string? namePrefix,
        CancellationToken cancellationToken)
    {
        // Projects into new Connection objects with Tables set to null, so table metadata is not
        // read for the listing and the returned instances are not tracked.
        var query = TenantConnections
            .AsNoTracking()
            .Select(c => new Connection
            {
                Id = c.Id,
                Type = c.Type,
                Status = c.Status,
                Name = c.Name,
                Version = c.Version,
                MetadataUpdatedAt = c.MetadataUpdatedAt,
                LastUpdated = c.LastUpdated,
                Tables = null,
            });

        // Null or empty types applies no type filter; for example types = [A] keeps only
        // connections of type A.
        if (types != null && types.Length > 0)
        {
            query = query.Where(c => types.Contains(c.Type));
        }

        if (!string.IsNullOrEmpty(namePrefix))
        {
            // When a prefix is given, connections with a null name are excluded.
            query = query.Where(c => c.Name != null && c.Name.StartsWith(namePrefix));
        }

        // Counted after the filters but before paging, so it is the total number of matching rows,
        // not the page size.
        var totalCount = await query.CountAsync(cancellationToken);

        // pageNumber is 1-based: pageNumber 3 with pageSize 20 skips 40 rows and returns rows 41
        // to 60 in name order.
        var items = await query
            .OrderBy(c => c.Name)
            .Skip((pageNumber - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync(cancellationToken);

        return (items, totalCount);
    }

    public async Task<ConnectionTable> UpdateTableMetadataAsync(ConnectionId connectionId, ConnectionTableDto table, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(table);

        try
        {
            return await TryUpsertTableAsync(connectionId, table, cancellationToken);
        }
        // Table may have been created concurrently
        catch (DbUpdateException ex) when (ex.IsUniqueConstraintViolation())
        {
            // Entries left Added by the failed save are detached so the next SaveChangesAsync does
            // not retry the same insert; the second attempt then finds the row the other writer
            // created and updates it. A second failure propagates to the caller.
            foreach (var entry in ex.Entries.Where(e => e.State == EntityState.Added))
            {
                entry.State = EntityState.Detached;
            }

            return await TryUpsertTableAsync(connectionId, table, cancellationToken);
        }
    }

    public Task<ConnectionTable?> GetTableAsync(ConnectionId connectionId, string tableName, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(tableName);

        // Read-only and untracked; the name must match exactly.
        return context.ConnectionTables
            .AsNoTracking()
            .Where(x => x.ConnectionId == connectionId && x.Name == tableName)
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Text looked for inside the inner exception message to tell name clashes apart from other
    /// unique-index violations.
    /// </summary>
    private const string _duplicateNameErrorInidcator = "IX_Connections_Tenant_Name";

    private static bool IsDuplicateNameException(DbUpdateException ex)
    {
        return ex.IsUniqueConstraintViolation() && ex.InnerException is not null
                                                && ex.InnerException.Message.Contains(_duplicateNameErrorInidcator);
    }

    /// <summary>
    /// Update-or-insert keyed on connection id and table name. The lookup is tracked so metadata
    /// and LastUpdated changes are saved; a new row gets a fresh id, takes its name from the DTO,
    /// and has no LastUpdated set here.
    /// </summary>
    private async Task<ConnectionTable> TryUpsertTableAsync(ConnectionId connectionId, ConnectionTableDto table, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(table);

        var existingTable = await context.ConnectionTables
            .Where(x => x.ConnectionId == connectionId && x.Name == table.Name)
            .FirstOrDefaultAsync(cancellationToken);

        if (existingTable is not null)
        {
            existingTable.Metadata = table;
            existingTable.LastUpdated = DateTime.UtcNow;
        }
        else
        {
            existingTable = new ConnectionTable
            {
                ConnectionId = connectionId,
                Metadata = table,
                Id = ConnectionTableId.New(),
                Name = table.Name,
            };

            await context.ConnectionTables.AddAsync(existingTable, cancellationToken);
        }

        // Another writer can insert the same table name between the lookup and this save; the
        // resulting unique violation is what UpdateTableMetadataAsync catches and retries.
        await context.SaveChangesAsync(cancellationToken);

        return existingTable;
    }
}
