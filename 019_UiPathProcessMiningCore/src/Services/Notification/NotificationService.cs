/*
 * Publishes notifications by posting a JSON-serialized NotificationRequest to an
 * organization-scoped path on a named HttpClient. The request is built from the topic,
 * organization, user, tenant, message data and an optional redirect URL.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.Logger;

namespace UiPath.ProcessMining.Core.Services.Notification;

public class NotificationService : INotificationService
{
    private readonly ILogger<NotificationService> logger;
    private readonly HttpClient _client;

    public NotificationService(IHttpClientFactory httpClientFactory, ILogger<NotificationService> logger)
    {
        this.logger = logger;
        // The request URI built below is relative, so this named client needs a base address;
        // without one, HttpClient.SendAsync throws InvalidOperationException.
        _client = httpClientFactory.CreateClient("NotificationServiceApiClient");
    }

    private const string NotificationApiUrl = "notificationservice_/notificationserviceapi/api/v1/Publication";

    public async Task SendNotification(
        NotificationTopics topic,
        OrganizationId accountId,
        PrincipalId userId,
        TenantId tenantId,
        INotificationMessageData messageData,
        string? redirectUrl = null,
        CancellationToken cancellationToken = default)
    {
        var request = NotificationRequest.Create(topic, accountId, userId, tenantId, messageData,
            redirectUrl);

        await SendNotificationRequest(request, cancellationToken);
    }

    private async Task SendNotificationRequest(
        NotificationRequest request, CancellationToken cancellationToken)
    {
        var orgId = request.AccountId.Value.ToString();
        // The organization id leads the path, as in
        // "{orgId}/notificationservice_/notificationserviceapi/api/v1/Publication". The request
        // and the response are disposed when the method returns.
        using var requestMessage = new HttpRequestMessage(HttpMethod.Post, $"{orgId}/{NotificationApiUrl}")
        {
            Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")
        };
        using var response = await _client.SendAsync(requestMessage, cancellationToken);
        // A non-success status is only logged, with topic, target, organization, tenant and status
        // code, and the call still completes normally. Transport errors and cancellation raised by
        // SendAsync reach the caller.
        if (!response.IsSuccessStatusCode)
        {
            logger.FailedToPublishNotification(request.TopicName.ToString(), request.Target.Value.ToString(),
                orgId, request.TenantId.Value.ToString(),response.StatusCode.ToString());
        }
    }
}
