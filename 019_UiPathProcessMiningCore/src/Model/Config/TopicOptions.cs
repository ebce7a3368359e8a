/*
 * Two records give default topic names for build and backend messages; each name can be replaced
 * through the constructor.
 */
namespace UiPath.ProcessMining.Core.Model.Config;

public record DbtBuildTopics(
    string BuildStatusChanges = "buildStatusChanges",
    string BuildRequests = "buildRequests",
    string CancelRequests = "cancelRequests");

public record BackendTopics(
    string ChartExport = "chartExport",
    string SendQueueItems = "sendQueueItems");
