/*
 * Declares source-generated ILogger extension methods for errors when an app transformation build
 * fails to start, when its session cannot be created in time, and when input mappings cannot be
 * read. The LoggerMessage generator writes each body, skips formatting when Error is disabled and
 * fills placeholders from the parameters of the same name. The Exception argument is attached to
 * the log entry rather than placed in the text.
 */
namespace UiPath.ProcessMining.Core.Extensions.Logger
{
    using Microsoft.Extensions.Logging;
    using UiPath.ProcessMining.Core.Entities;
    using UiPath.ProcessMining.Core.Model.DataPipeline;
    using System;

    public static partial class AppTransformationsLoggerMessages
    {
        /// <summary>
        /// Only logs the error; setting the build to SystemError, as the text says, is left to the
        /// caller.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "Error trying to start the build. Setting build status to SystemError for app {appId} stage {stageId} schema {outputSchema}", EventId = 1402)]
        public static partial void AppTransformationErrorStartingBuild(this ILogger logger, Exception ex, AppId appId, StageId stageId, string outputSchema);

        [LoggerMessage(Level = LogLevel.Error, Message = "Failed to create a session for the build in timely manner for app {appId} stage {stageId} schema {outputSchema}", EventId = 1401)]
        public static partial void AppTransformationFailedCreatingSession(this ILogger logger, Exception ex, AppId appId, StageId stageId, string outputSchema);

        /// <summary>
        /// stageId is nullable, so the message can still be logged when no stage is known.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "Failed to get input mapping for stage {stageId}, dataset {datasetId}, see GetInputMappingFromDatasourcesFailed in console log for details.", EventId = 823)]
        public static partial void GetInputMappingFromDatasourcesFailed(this ILogger logger, Exception ex, StageId? stageId, DatasetId datasetId);
    }
}
