/*
 * Declares a source-generated warning log, event 1601, reporting how many tenants have stayed in
 * the metadata database beyond a threshold in days.
 */
using Microsoft.Extensions.Logging;

namespace UiPath.ProcessMining.Core.Extensions.LoggerExtensions;

public static partial class TenantLoggerMessages
{
    [LoggerMessage(EventId = 1601, Level = LogLevel.Warning, Message = "{numberOfTenants} tenant(s) in metadata db for longer than {alertThresholdInDays} days")]
    public static partial void LogTenantsInDeletingStateForLong(this ILogger logger, int numberOfTenants, int alertThresholdInDays);

}
