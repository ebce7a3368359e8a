/*
 * Notification payload carrying one error text, written to JSON under the key "error".
 */
using System.Text.Json.Serialization;

namespace UiPath.ProcessMining.Core.Services.Notification;

public record ErrorNotificationMessageData([property: JsonPropertyName("error")] string Error) : INotificationMessageData;
