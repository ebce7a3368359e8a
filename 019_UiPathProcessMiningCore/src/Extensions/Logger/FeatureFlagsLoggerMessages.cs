using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

/// <summary>
/// Contains feature flag specific log messages.
/// </summary>
public static partial class FeatureFlagsLoggerMessages
{
    /// <summary>
    /// Logs a duplicate feature flag error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="featureFlagKey">Duplicate feature flag key</param>
    /// <param name="value">Feature flag value</param>
    [LoggerMessage(EventId = 502, Level = LogLevel.Error, Message = "Configuration error, key {featureFlagKey} found twice, ignoring {value}")]
    public static partial void DuplicateFeatureFlag(this ILogger logger, string featureFlagKey, JToken value);

    /// <summary>
    /// Logs a feature flag key lookup with no default error.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="featureFlagKey">Feature flag key</param>
    [LoggerMessage(EventId = 501, Level = LogLevel.Warning, Message = "Trying to retrieve feature flag key {featureFlagKey} with no default")]
    public static partial void FeatureFlagDefaultValueMissing(this ILogger logger, string featureFlagKey);
}
