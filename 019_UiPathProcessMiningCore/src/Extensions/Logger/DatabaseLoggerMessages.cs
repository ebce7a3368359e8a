/*
 * Logging for database access: warnings for each retry and for a process app that could not be
 * added, and errors for timeouts, results over the query limit and failed transactions. Retry and
 * add failures log at Warning and the rest at Error. Each generated body checks its level before
 * it formats anything.
 */
namespace UiPath.ProcessMining.Core.Extensions.Logger
{
    using Microsoft.Extensions.Logging;
    using System;
    public static partial class DatabaseLoggerMessages
    {
        [LoggerMessage(Level = LogLevel.Warning, Message = "Failed to add process app {appType} with version {version}", EventId = 202)]
        public static partial void AddingProcessAppToDataBaseFailure(this ILogger logger, Exception ex, string appType, string version);

        /// <summary>
        /// {retryMS} binds to retryMs because names are matched ignoring case; the delay is logged
        /// as given, in milliseconds.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Warning, Message = "Database operation retry attempt {retryNo} after {retryMS} ms", EventId = 201)]
        public static partial void DatabaseOperationRetryAttempt(this ILogger logger, Exception ex, int retryNo, double retryMs);

        [LoggerMessage(Level = LogLevel.Error, Message = "Database operation timed out after {timeoutSeconds}, task.IsCompleted={taskComplete}", EventId = 203)]
        public static partial void DatabaseOperationTimeout(this ILogger logger, Exception ex, double timeoutSeconds, bool taskComplete);

        /// <summary>
        /// limit is nullable, so the message still renders when no limit value is supplied.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "{location}: results exceed query limit ({limit}).", EventId = 204)]
        public static partial void QueryLimitExceeded(this ILogger logger, string location, int? limit);

        [LoggerMessage(Level = LogLevel.Error, Message = "{location}: transaction failed.", EventId = 205)]
        public static partial void TransactionFailed(this ILogger logger, Exception ex, string location);
    }
}
