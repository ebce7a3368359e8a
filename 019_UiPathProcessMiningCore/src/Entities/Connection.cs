using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// A source or target connection of a tenant: an integration service connection, an extraction
/// service connection or an on-premises agent's connection, with the tables it offers.
/// </summary>
public class Connection : IEntityWithId<ConnectionId>, IEntityWithTenant
{
    public ConnectionId Id { get; set; }
    public TenantId Tenant { get; set; }
    public string? Name { get; set; }
    public string? Version { get; set; }
    public ConnectionType Type { get; set; }
    public ConnectionStatus Status { get; set; }
    public IntegrationServiceConnectionId? IntegrationServiceConnectionId { get; set; }
    public ExtractionServiceConnectionId? ExtractionServiceConnectionId { get; set; }
    public ConnectionTablesDto? Tables { get; set; }
    public string? IncrementalMetadata { get; set; }
    public DateTimeOffset MetadataUpdatedAt { get; set; }
    public DateTime LastUpdated { get; set; }
}

/// <summary>
/// The metadata of one table of a connection.
/// </summary>
public class ConnectionTable
{
    public ConnectionTableId Id { get; set; }
    public ConnectionId ConnectionId { get; set; }
    public string Name { get; set; } = null!;
    public ConnectionTableDto Metadata { get; set; } = null!;
    public DateTime LastUpdated { get; set; }
}
