namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// The last two parameters are optional; callers may omit them and get false and an empty key.
/// </summary>
public record ExtractionSettingsDto(
    long? StartDateTimestamp,
    long? EndDateTimestamp,
    IDictionary<string, bool> SourceSettings,
    // Plain Cron is the typical expression that is used to configure extraction schedule.
    string ScheduledCron,
    // Optional date time from which scheduled extraction should start.
    long? ScheduleStartDateTimestamp,
    bool IsIncremental = false,
    string ConnectorKey = ""
);
