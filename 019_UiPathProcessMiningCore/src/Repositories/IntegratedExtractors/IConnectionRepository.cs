/*
 * Stores integrated-extractor connections. They can be found by internal ConnectionId, by
 * Integration Service or Extraction Service connection id, or by tenant. The repository also pages
 * through connections across types and tracks table metadata for each connection. Single lookups
 * return null-capable results, and status, delete and agent updates report success as a bool.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using Connection = UiPath.ProcessMining.Core.Entities.Connection;

namespace UiPath.ProcessMining.Core.Repositories.IntegratedExtractors;

public interface IConnectionRepository
{
    Task<Connection?> GetByIdAsync(ConnectionId id, CancellationToken cancellationToken);

    /// <summary>
    /// Looks up a connection by its Integration Service id; the one below uses the Extraction
    /// Service id.
    /// </summary>
    Task<Connection?> GetByIntegrationServiceConnectionIdAsync(IntegrationServiceConnectionId id,
        CancellationToken cancellationToken);

    Task<Connection?> GetByExtractionServiceConnectionIdAsync(ExtractionServiceConnectionId id,
        CancellationToken cancellationToken);

    Task<IEnumerable<Connection>> GetByTenantIdAsync(TenantId tenantId, CancellationToken cancellationToken);

    Task AddAsync(Connection connection, CancellationToken cancellationToken);

    /// <summary>
    /// forceUpdate defaults to false, so callers must opt in to force the status change; the bool
    /// reports the outcome.
    /// </summary>
    Task<bool> UpdateStatusAsync(ConnectionId id, ConnectionStatus newStatus, CancellationToken cancellationToken, bool forceUpdate = false);

    Task<bool> DeleteAsync(ConnectionId id, CancellationToken cancellationToken);

    Task DeleteByTenantIdAsync(TenantId tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Replaces the table list and the incremental metadata string together.
    /// </summary>
    Task UpdateMetadataAsync(ConnectionId id, ConnectionTablesDto tables, string incrementalMetadata, CancellationToken cancellationToken);

    /// <summary>
    /// An agent update sets name, version, status and tables in one call.
    /// </summary>
    Task<bool> UpdateAgentConnectionAsync(ConnectionId id, string name, string version, ConnectionStatus status, ConnectionTablesDto tables, CancellationToken cancellationToken);
    
    /// <summary>
    /// Returns one page of pageSize connections for pageNumber, filtered by the types array and an
    /// optional name prefix, along with the total count for paging.
    /// </summary>
    Task<(IEnumerable<Connection> Connections, int TotalConnections)> GetConnectionsAsync(
        int pageNumber,
        int pageSize,
        ConnectionType[] types,
        string? namePrefix,
        CancellationToken cancellationToken);

    /// <summary>
    /// Table lookup is by connection id and table name, and the result is nullable.
    /// </summary>
    Task<ConnectionTable?> GetTableAsync(ConnectionId connectionId, string tableName,
        CancellationToken cancellationToken);

    Task<ConnectionTable> UpdateTableMetadataAsync(ConnectionId connectionId, ConnectionTableDto table,
        CancellationToken cancellationToken);
}
