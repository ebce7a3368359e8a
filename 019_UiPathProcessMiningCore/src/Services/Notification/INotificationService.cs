/*
 * Contract for sending a topic-based notification to one user within an organization and tenant,
 * with an optional redirect URL. Through StringEnumConverter, Newtonsoft serializes each topic as
 * its EnumMember string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Notification
{
    public interface INotificationService
    {
        Task SendNotification(
            NotificationTopics topic,
            OrganizationId accountId,
            PrincipalId userId,
            TenantId tenantId,
            INotificationMessageData messageData,
            string? redirectUrl = null,
            CancellationToken cancellationToken = default);
    }


    /// <summary>
    /// With this converter, ChartDataExportReady is written as "ChartDataExport.Ready" rather than
    /// as a number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NotificationTopics
    {
        [EnumMember(Value = "ChartDataExport.Ready")] ChartDataExportReady,
        [EnumMember(Value = "ChartDataExport.Failed")]ChartDataExportFailed
    }
}
