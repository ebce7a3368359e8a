using Azure.Core;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using Temporalio.Client;

namespace UiPath.ProcessMining.Core.Services.Temporal;

public class TemporalTokenRefreshService(
    ITemporalClient client,
    ILogger<TemporalTokenRefreshService> logger,
    ITemporalTokenRetrieverService tokenRetrieverService) : BackgroundService
{
    /// <summary>
    /// The first refresh happens only after the initial delay; cancellation during the delay ends
    /// the loop by throwing.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // Wait 23 hours before refreshing the API key
            await Task.Delay(TimeSpan.FromHours(23), stoppingToken);

            var newAccessToken = tokenRetrieverService.GetAccessToken();

            logger.LogInformation("Token expires on {ExpiresOn}", newAccessToken.ExpiresOn);

            // When disconnected, the new token is dropped and the next try comes after another
            // delay.
            if (client.Connection.IsConnected)
                client.Connection.ApiKey = newAccessToken.Token;

            logger.LogInformation("API key refreshed.");
        }
    }
}
