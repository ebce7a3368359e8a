/*
 * Runs one extraction the server offered in a heartbeat for a connection. Failures it detects
 * itself are reported back through another heartbeat carrying the failed extraction. A connection
 * whose status is not Valid, or whose type has no extraction service, gets its extraction marked
 * Failed with a reason and message; any other exception is only logged.
 */
using Microsoft.Extensions.Logging;
using OnpremDataExtractor.ProcessMining;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor;

public class ExtractionHandler(IAgentConnectionClient agentConnectionClient, ILogger<ExtractionHandler> logger)
{
    private readonly IAgentConnectionClient _agentConnectionClient = agentConnectionClient;
    private readonly ILogger<ExtractionHandler> _logger = logger;

    public async Task ProcessExtraction(ExtractorId extractorId, AgentHeartbeatResponseDto heartbeatResp, Connection connection, ExtractionServiceFactory extractionServiceFactory)
    {
        var extraction = heartbeatResp.Extraction;
        var sasUri = heartbeatResp.SasUri;

        // Returns without contacting the server when either field is missing, so nothing is
        // reported in that case.
        if (extraction is null || sasUri is null)
        {
            _logger.LogError($"Missing Extraction and SasUri on heartbeat (Connection: {connection.Id})");
            return;
        }

        try
        {
            if (connection.Status != ConnectionStatus.Valid)
            {
                extraction.Status = ExtractionStatus.Failed;
                extraction.FailureReason = "Connection is invalid.";
                extraction.StatusMessage = $"Failed to run extraction {extraction.Id}";
                // An empty string goes in the third heartbeat argument, and the connection's own
                // status is sent with the failed extraction.
                await _agentConnectionClient.SendHeartbeatAsync(connection.Id!.Value, connection.Status!.Value, string.Empty, extraction);
                return;
            }
            // The run reports its own failures (for example a database it cannot reach) before it
            // throws; they are logged below so the heartbeat loop goes on.
            await extractionServiceFactory.CreateExtractionService(extractorId, connection).RunExtractionsAsync(extraction, sasUri);
        }
        catch (NotSupportedException e)
        {
            _logger.LogError(e, $"Connection type {connection.Type} not supported (Connection: {connection.Id})");
            extraction.Status = ExtractionStatus.Failed;
            extraction.FailureReason = e.Message;
            extraction.StatusMessage = $"Failed to run extraction {extraction.Id}";
            // Valid is sent here because every connection reaching this point passed the status
            // check above; only its type could not be served.
            await _agentConnectionClient.SendHeartbeatAsync(connection.Id!.Value, ConnectionStatus.Valid, string.Empty, extraction);
            return;
        }
        catch (Exception e)
        {
            _logger.LogError(e, $"Extraction {extraction.Id} failed (Connection: {connection.Id})");
        }
    }
}
