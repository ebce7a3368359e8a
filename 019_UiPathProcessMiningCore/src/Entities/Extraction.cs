using System;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// One extraction run of a connection's tables into a stage, with the columns the newest migration
/// model gives the Extractions table.
/// </summary>
public class Extraction : UiPath.ProcessMining.Core.Model.Entities.IEntityWithTenant
{
    public ExtractionId Id { get; set; }
    public TenantId Tenant { get; set; }
    public StageId StageId { get; set; }
    public ConnectionId SourceConnectionId { get; set; }
    public ConnectionId? DestinationConnectionId { get; set; }
    public ExtractionServiceJobId? ExtractionServiceJobId { get; set; }
    public ExtractionServiceJobName? ExtractionServiceJobName { get; set; }
    public string? Parameters { get; set; }
    public ExtractionStatus Status { get; set; }
    public string? FailureReason { get; set; }
    public int RetryCount { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime LastUpdated { get; set; }
    public Stage? Stage { get; set; }
    public Connection? SourceConnection { get; set; }
    public Connection? DestinationConnection { get; set; }
    public Tenant? AppTenant { get; set; }
}
