/*
 * Notification payload carrying one file name, written to JSON under the key "fileName".
 */
using System.Text.Json.Serialization;

namespace UiPath.ProcessMining.Core.Services.Notification;

public record FileNotificationMessageData([property: JsonPropertyName("fileName")] string Filename) : INotificationMessageData;
