namespace UiPath.ProcessMining.Core.Services.Notification;

/// <summary>
/// The topic-specific data of a notification.
/// </summary>
public interface INotificationMessageData;
