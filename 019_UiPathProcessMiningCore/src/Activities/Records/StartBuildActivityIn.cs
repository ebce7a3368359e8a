/*
 * Carries a build request message, its target topic and a time-to-live.
 */
using UiPath.ProcessMining.DbtExecution;

namespace UiPath.ProcessMining.Core.Activities.Records;

public record StartBuildActivityIn(string BuildRequestsTopic, BuildRequestMessage BuildRequestMessage, TimeSpan TimeToLive);
