/*
 * Error logging for calls to the data pipeline: responses that are unexpected or carry an
 * unrecognised error code, and a failed deletion of an app's resources. The generated bodies skip
 * formatting when Error logging is disabled.
 */
namespace UiPath.ProcessMining.Core.Extensions.Logger
{
    using Microsoft.Extensions.Logging;
    using UiPath.ProcessMining.Core.Entities;
    using System;
    public static partial class DataPipelineLoggerMessages
    {
        /// <summary>
        /// Arguments bind to placeholders by name, so callers pass content, status code and length
        /// in that order even though the text lists the status code first.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "Unexpected data pipeline response, statuscode: '{statusCode}', contentLength: '{contentLength}' content: '{responseContent}'", EventId = 1202)]
        public static partial void UnexpectedDataPipelineResponse(this ILogger logger, string responseContent, int statusCode, long contentLength);

        /// <summary>
        /// The template embeds a newline and indentation, so the error code prints on its own line.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "Unknown error code in response from data pipeline request\n                    ErrorCode: {errorCode}", EventId = 1201)]
        public static partial void UnkownDataPipelineBadRequestInResponse(this ILogger logger, string errorCode);

        [LoggerMessage(Level = LogLevel.Error, Message = "Exception while trying to delete application resources for {appId}", EventId = 1204)]
        public static partial void AppDeletingAppResourcesFailed(this ILogger logger, Exception ex, AppId appId);
    }
}
