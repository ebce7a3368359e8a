using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor.ProcessMining;

/// <summary>
/// The agent's calls to the Process Mining cloud: connection registration, heartbeats and usage
/// uploads.
/// </summary>
public interface IAgentConnectionClient
{
    Task<ConnectionId> RegisterAgent(Connection connection, ConnectionStatus status, ConnectionTablesDto tables);

    Task<AgentHeartbeatResponseDto?> SendHeartbeatAsync(ConnectionId connectionId, ConnectionStatus status, string statusDetails = "", ExtractionJobDto? extraction = null, CancellationToken cancellationToken = default);

    Task<bool> UsageUploadAsync(ExtractorUsageUploadDto usageUploadDto, CancellationToken cancellationToken);
}
