/*
 * Declares one source-generated ILogger extension that takes no arguments and logs the fixed Error
 * text "Automation not supported." with event 1501.
 */
using Microsoft.Extensions.Logging;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

// events allocation: 15xx for the processAutomation section
public static partial class ProcessAutomationLoggerMessages
{
    [LoggerMessage(Level = LogLevel.Error,
        EventId = 1501,
        Message = "Automation not supported.")]
    public static partial void ProcessAutomationNotSupported(this ILogger logger);
}
