/*
 * Body of a notification publication. Create passes its arguments through in the same order: the
 * user id becomes Target, the organization id becomes AccountId, and RedirectUrl may be null.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Notification;

/// <summary>
/// The body posted to the notification service's publication API.
/// </summary>
public record NotificationRequest(
    NotificationTopics TopicName,
    OrganizationId AccountId,
    PrincipalId Target,
    TenantId TenantId,
    INotificationMessageData Data,
    string? RedirectUrl)
{
    public static NotificationRequest Create(NotificationTopics topic, OrganizationId accountId, PrincipalId userId,
        TenantId tenantId, INotificationMessageData messageData, string? redirectUrl) =>
        new(topic, accountId, userId, tenantId, messageData, redirectUrl);
}
