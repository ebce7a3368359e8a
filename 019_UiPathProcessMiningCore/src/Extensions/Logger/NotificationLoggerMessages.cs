/*
 * Declares a source-generated ILogger extension that logs a failed notification publish at Error
 * level. Placeholders bind to parameters regardless of case, so {StatusCode} takes statusCode,
 * which callers must pass already converted to a string.
 */
using Microsoft.Extensions.Logging;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

// events allocation: 17xx for the notification section
public static partial class NotificationLoggerMessages
{
    [LoggerMessage(Level = LogLevel.Error,
        EventId = 1701,
        Message = "Failed to publish notification {TopicName} to user {userId} under account {orgId} tenant {tenantId}, get response status code {StatusCode} from notification service.")]
    public static partial void FailedToPublishNotification(
        this ILogger logger,
        string TopicName, string userId, string orgId, string tenantId, string statusCode);
}
