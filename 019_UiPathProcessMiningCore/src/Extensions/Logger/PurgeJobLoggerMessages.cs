/*
 * Declares the error-level log messages for the steps of a purge job as extension methods on any
 * ILogger, with bodies written by the LoggerMessage source generator. Each method has a fixed
 * event id from 1301 to 1312 and a message template. The generated code skips formatting when
 * Error is disabled and fills each {placeholder} from the parameter of the same name. Most methods
 * take the failed HttpResponseMessage, but some take a string, an AppId or an IngestionId.
 */
using System.Net.Http;

using Microsoft.Extensions.Logging;

using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

public static partial class PurgeJobLoggerMessages
{
    /// <summary>
    /// The {result} placeholder gets the HttpResponseMessage object itself, so the log shows its
    /// string form (status, headers) and not the response body; callers who need the body must read
    /// it themselves.
    /// </summary>
    [LoggerMessage(
        EventId = 1301,
        Level = LogLevel.Error,
        Message = "Purge all apps failed: {result}")]
    public static partial void PurgeJobPurgeAllBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    [LoggerMessage(
        EventId = 1302,
        Level = LogLevel.Error,
        Message = "Monitor Creating apps failed: {result}")]
    public static partial void PurgeJobMonitorCreatingAppsBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    [LoggerMessage(
        EventId = 1303,
        Level = LogLevel.Error,
        Message = "Cleanup exported apps failed: {result}")]
    public static partial void PurgeJobCleanupExportedAndUploadedAppsBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    /// <summary>
    /// Unlike the methods around it, this one takes the failure as a plain string, so callers pass
    /// text they have already built rather than a response object.
    /// </summary>
    [LoggerMessage(
        EventId = 1304,
        Level = LogLevel.Error,
        Message = "Cancel active ingestions for soft deleting tenants failed: {result}")]
    public static partial void PurgeJobCancelActiveIngestionsSoftDeleteTenantBadResponse(
        this ILogger logger,
        string result);

    [LoggerMessage(
        EventId = 1305,
        Level = LogLevel.Error,
        Message = "Updating the tenant status to soft deleted failed: {result}")]
    public static partial void PurgeJobUpdateTenantStatusToSoftDeleteBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    [LoggerMessage(
        EventId = 1306,
        Level = LogLevel.Error,
        Message = "Purging the deleting tenants and/or removing its apps failed: {result}")]
    public static partial void PurgeJobPurgeTenantBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    /// <summary>
    /// This template has two values; the generator pairs {appId} and {result} with the parameters
    /// by name, so renaming a parameter without updating the template makes the build fail.
    /// </summary>
    [LoggerMessage(
        EventId = 1307,
        Level = LogLevel.Error,
        Message = "Cleanup of Dangling App Resources for AppId {appId} failed: {result}")]
    public static partial void PurgeJobCleanupDanglingAppResourcesBadResponse(
        this ILogger logger,
        AppId appId,
        HttpResponseMessage result);

    [LoggerMessage(
        EventId = 1308,
        Level = LogLevel.Error,
        Message = "Purging the old audit log entries failed: {result}")]
    public static partial void PurgeJobCleanupAuditBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    [LoggerMessage(
        EventId = 1309,
        Level = LogLevel.Error,
        Message = "Sending RowCount telemetry failed: {result}")]
    public static partial void PurgeJobSendRowCountTelemetryBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    [LoggerMessage(
        EventId = 1310,
        Level = LogLevel.Error,
        Message = "Backfilling RowCount failed: {result}")]
    public static partial void PurgeJobBackfillRowCountBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    /// <summary>
    /// This reports that the step of marking timed-out ingestions as failed did not succeed; event
    /// 1312 below logs each ingestion that this step marks as failed.
    /// </summary>
    [LoggerMessage(
        EventId = 1311,
        Level = LogLevel.Error,
        Message = "Marking ingestion in progress ingestions that passed ingestion timeout as failed: {result}")]
    public static partial void PurgeJobFailIngestionsAfterTimeoutBadResponse(
        this ILogger logger,
        HttpResponseMessage result);

    /// <summary>
    /// This is the only method here that logs a single ingestion instead of a failed response, so
    /// each ingestion past the maximum duration produces its own Error entry under the same event
    /// id.
    /// </summary>
    [LoggerMessage(
        EventId = 1312,
        Level = LogLevel.Error,
        Message = "Marking ingestion as failed, since its passed the maximum duration: {id}")]
    public static partial void PurgeJobFailIngestionsAfterTimeout(
        this ILogger logger,
        IngestionId id);
}
