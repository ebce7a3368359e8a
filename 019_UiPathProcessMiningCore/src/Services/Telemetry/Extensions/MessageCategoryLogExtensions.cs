using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.Telemetry.Extensions;

public static class MessageCategoryLogExtensions
{
    /// <summary>
    /// User messages are logged as information, warnings as warnings, and every failing category as an error.
    /// </summary>
    public static LogLevel ToLogLevel(this MessageCategory category) => category switch
    {
        MessageCategory.User => LogLevel.Information,
        MessageCategory.Warning => LogLevel.Warning,
        _ => LogLevel.Error
    };
}
