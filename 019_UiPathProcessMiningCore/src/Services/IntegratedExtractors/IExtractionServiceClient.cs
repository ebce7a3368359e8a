/*
 * Contract for an extraction service. It registers source connections from credentials and target
 * connections from a SAS URI, then tests, resets and deletes them. It also creates, starts, polls
 * and updates extraction jobs. Jobs are addressed by name for lookup, deletion and task updates,
 * but by id for status, and starting takes both. Source tables can be listed, and so can one
 * table's columns, with incremental metadata passed in for that table.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

public interface IExtractionServiceClient
{
    Task<ExtractionServiceConnectionId> CreateSourceConnectionAsync(TenantId tenantId, ConnectionId connectionId,
        ConnectionCredentials connectionCredentials, CancellationToken cancellationToken);
    
    /// <summary>
    /// Returns a nullable id, unlike the create method, so callers must handle a missing result.
    /// </summary>
    Task<ExtractionServiceConnectionId?> UpdateSourceConnectionAsync(TenantId tenantId, ConnectionId connectionId,
        ConnectionCredentials connectionCredentials, CancellationToken cancellationToken);
    
    Task<ExtractionServiceConnectionId> CreateTargetConnectionAsync(TenantId tenantId, ConnectionId connectionId,
        SasUriInfo sasUriInfo, bool isMetadata, CancellationToken cancellationToken);

    Task<ExtractionConnectionStatus> TestConnectionAsync(TenantId tenantId, ConnectionId connectionId, CancellationToken cancellationToken);

    Task DeleteConnectionsAsync(ExtractionServiceConnectionId[] extractionServiceConnectionIds,
        ExtractionServiceJobName[] extractionServiceJobNames, CancellationToken cancellationToken);

    Task<ExtractionJobDto> CreateJobAsync(string appTypeKey, TenantId tenantId, ExtractionJobDto extractionJobDto, CancellationToken cancellationToken);
    Task<ExtractionJobDto> GetJobAsync(ExtractionServiceJobName extractionJobName, CancellationToken cancellationToken);

    /// <summary>
    /// The status is computed for the given set of required tables and depends on whether the run
    /// is incremental.
    /// </summary>
    Task<ExtractionJobStatus> GetJobStatusAsync(ExtractionServiceJobId extractionJobId, ISet<string> requiredTables,
        bool isIncremental, CancellationToken cancellationToken);

    Task<ExtractionJobStartStatus> StartJobAsync(ExtractionServiceJobId extractionJobId, ExtractionServiceJobName extractionJobName,
        bool waitForResults, CancellationToken cancellationToken);
    
    Task<ConnectionTablesDto> GetSourceConnectionTablesAsync(TenantId tenantId, ConnectionId connectionId, CancellationToken cancellationToken);
    Task<ConnectionTableDto> GetSourceConnectionTableColumnsAsync(TenantId tenantId, ConnectionId connectionId, ISourceIncrementalMetadata metadata,
        string tableName, CancellationToken cancellationToken);

    /// <summary>
    /// Returns the source's incremental metadata as a raw string.
    /// </summary>
    Task<string> GetIncrementalMetadataAsync(TenantId tenantId, ConnectionId sourceConnectionId,
        CancellationToken cancellationToken);

    Task<ExtractionConnectionStatus> ResetConnectionCredentialsAsync(TenantId tenantId, ConnectionId connectionId,
        CancellationToken cancellationToken);

    Task UpdateTasksAsync(ExtractionServiceJobName extractionJobName, IDictionary<string, string> replicationQueries, CancellationToken cancellationToken);
}
