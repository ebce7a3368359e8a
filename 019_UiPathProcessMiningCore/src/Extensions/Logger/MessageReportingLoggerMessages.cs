/*
 * Declares one source-generated ILogger extension that logs, at Error level with event 701, a
 * warning key that has no template.
 */
using Microsoft.Extensions.Logging;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

// events allocation: 7xx for the messageReporting section
public static partial class MessageReportingLoggerMessages
{
    [LoggerMessage(Level = LogLevel.Error,
        EventId = 701,
        Message = "Can't find template for warning key {missingKey}")]
    public static partial void WarningKeyTemplateMissing(this ILogger logger, string missingKey);
}
