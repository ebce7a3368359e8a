/*
 * Declares source-generated logging helpers for ingestion work, called as extension methods on
 * ILogger, for example logger.DeleteBlobFailed(ex, partition, blob). The LoggerMessage generator
 * writes each partial method body and binds every {placeholder} in Message to the parameter of the
 * same name. A placeholder with no matching parameter gives a generator diagnostic. Methods that
 * take an Exception attach it to the log entry as its exception rather than putting it into the
 * text. Event IDs stay inside the 401-599 range noted on the class.
 */
using Semver;
using System;
using System.Net;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Extensions.Logger
{
    // events allocation: 401-599 for the ingestion section
    public static partial class IngestionLoggerMessages
    {
        /// <summary>
        /// Logged at Warning level; the SemVersion argument is rendered into the message text
        /// through the {version} placeholder.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Warning,
            EventId = 401,
            Message = "Ignoring app {appType} version {version} due to invalid zip archive")]
        public static partial void InvalidDataException(
            this ILogger logger,
            string appType,
            SemVersion version);

        /// <summary>
        /// failureReason is placed after the word "but", so callers should pass a clause such as
        /// "no sample files were found".
        /// </summary>
        [LoggerMessage(Level = LogLevel.Warning,
            EventId = 402,
            Message = "Trying to ingest sample data for app {appId} with key {appTypeKey} from tenant {tenant} but {failureReason}")]
        public static partial void SampleDataIngestionFailure(
            this ILogger logger,
            AppId appId,
            string appTypeKey,
            TenantId tenant,
            string failureReason);

        [LoggerMessage(Level = LogLevel.Warning,
            EventId = 403,
            Message = "Trying to publish app {appType} version {version} but no sample files in supplied archive")]
        public static partial void SampleFilesMissingAtAppPublication(
            this ILogger logger,
            string appType,
            SemVersion version);

        /// <summary>
        /// The message has no placeholders, so all of the detail comes from the exception.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Warning,
            EventId = 404,
            Message = "Error occurred while retrieving settings.json content")]
        public static partial void CannotRetrieveSettingsJson(
            this ILogger logger,
            Exception ex);

        /// <summary>
        /// The four strings form two partition/blob pairs, rendered as source and destination paths
        /// joined by "/".
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error,
            EventId = 406,
            Message = "Copy S3 Object from {sourcePartitionName}/{sourceBlobName} to {destinationPartitionName}/{destinationBlobNamet} failed")]
        public static partial void CopyS3ObjectFailed(
            this ILogger logger,
            string sourcePartitionName, string sourceBlobName,
            string destinationPartitionName, string destinationBlobNamet);

        /// <summary>
        /// httpCode is the HttpStatusCode enum, so its name, such as NotFound, appears in the text.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error,
            EventId = 407,
            Message = "Failed to delete blob {partitionName}/{blobName}, http response code: {httpCode}")]
        public static partial void DeleteBlobFailedStatuscode(
        this ILogger logger,
            string partitionName, string blobName, HttpStatusCode httpCode);

        [LoggerMessage(Level = LogLevel.Error,
            EventId = 408,
            Message = "Failed to upload to Blob Storage: {partitionName}/{blobName}, status: {statusCode}")]
        public static partial void UploadToBlobStorageFailedStatusCode(
        this ILogger logger,
            string partitionName, string blobName, HttpStatusCode statusCode);


        /// <summary>
        /// Counterpart of event 407 for when an exception is thrown: the detail comes from ex
        /// instead of a status code.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error,
            EventId = 409,
            Message = "Failed to delete blob. partitionName: {partitionName}, blob name: {blobName}")]
        public static partial void DeleteBlobFailed(this ILogger logger, Exception ex,
        string partitionName, string blobName);

        /// <summary>
        /// Counterpart of event 408 for when an exception is thrown, with no status code.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error,
            EventId = 410,
            Message = "Failed to upload to Blob Storage: {partitionName}/{blobName}")]
        public static partial void UploadToBlobFailed(this ILogger logger, Exception ex,
        string partitionName, string blobName);

        [LoggerMessage(Level = LogLevel.Error,
            EventId = 411,
            Message = "Error while cloning dbtProject")]
        public static partial void ErrorCloningDbtProject(this ILogger logger, Exception ex);

        /// <summary>
        /// Pairs the exception with the AppId whose logs could not be read.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error,
            EventId = 412,
            Message = "Failure while retrieving logs for app {appId}")]
        public static partial void CannotRetrieveAppLogs(this ILogger logger, Exception ex, AppId appId);
    }
}
