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
        var delay = TimeSpan.FromHours(23);
        while (!stoppingToken.IsCancellationRequested)
        {
            // Wait 23 hours before refreshing the API key, or one minute after a failed refresh,
            // so a retry comes while the current key is still valid.
            await Task.Delay(delay, stoppingToken);

            AccessToken newAccessToken;
            try
            {
                newAccessToken = tokenRetrieverService.GetAccessToken();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to retrieve access token.");
                delay = TimeSpan.FromMinutes(1);
                continue;
            }

            delay = TimeSpan.FromHours(23);

            logger.LogInformation("Token expires on {ExpiresOn}", newAccessToken.ExpiresOn);

            // A lazy client that has not connected yet refuses the key, so it goes into the options
            // that its connection will be made with.
            if (client.Connection.IsConnected)
                client.Connection.ApiKey = newAccessToken.Token;
            else
                client.Connection.Options.ApiKey = newAccessToken.Token;

            logger.LogInformation("API key refreshed.");
        }
    }
}
