/*
 * Declares logging methods whose bodies the LoggerMessage source generator writes. Each is an
 * ILogger extension that logs at Error level under a fixed event id taken from LoggerEvents.Id. It
 * fills the message's braced placeholders from the parameters of the same name.
 */
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions.LoggerExtensions;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

/// <summary>
/// Log messages that raise a severity 3 alert; their event ids are the Severity3Alert block of
/// LoggerEvents.
/// </summary>
public static partial class Severity3AlertLoggerMessages
{
    [LoggerMessage(EventId = (int)LoggerEvents.Id.MissingTelemetryForMetadataDb, Level = LogLevel.Error, Message = "Metadata database telemetry is enabled but no telemetry service was given")]
    public static partial void MissingTelemetryForMetadataDb(this ILogger logger);

    [LoggerMessage(EventId = (int)LoggerEvents.Id.MissingTenantId, Level = LogLevel.Error, Message = "No tenant id is set for the current operation")]
    public static partial void MissingTenantId(this ILogger logger);

    /// <summary>
    /// The flag's raw value goes into the log unchanged.
    /// </summary>
    [LoggerMessage(EventId = (int)LoggerEvents.Id.FeatureFlagObjectBadFormat, Level = LogLevel.Error, Message = "Feature flag {key} holds malformed JSON: {value}")]
    public static partial void FeatureFlagObjectBadFormat(this ILogger logger, string key, string value);

    /// <summary>
    /// The Exception parameter is attached to the log entry as its exception; it does not fill a
    /// placeholder.
    /// </summary>
    [LoggerMessage(EventId = (int)LoggerEvents.Id.QueryMaterializationExportingTableFailed, Level = LogLevel.Error, Message = "Exporting table {tableName} to object storage failed")]
    public static partial void QueryMaterializationExportingTableFailed(this ILogger logger, Exception ex, string tableName);

    /// <summary>
    /// The tenant id and the automation type fill the placeholders of the same name; the type
    /// string is logged as given.
    /// </summary>
    [LoggerMessage(EventId = (int)LoggerEvents.Id.UnmappedAutomationType, Level = LogLevel.Error, Message = "Tenant {tenantId} has automation type {automationType}, which has no display label")]
    public static partial void UnmappedAutomationType(this ILogger logger, TenantId tenantId, string automationType);

    [LoggerMessage(EventId = (int)LoggerEvents.Id.InvalidInefficiencyTables, Level = LogLevel.Error, Message = "Inefficiency tables {inefficienciesTable} and {inefficiencyCasesTable} lack the columns that link them to cases; inefficiencies are left out")]
    public static partial void InvalidInefficiencyTables(this ILogger logger, string inefficienciesTable, string inefficiencyCasesTable);
}
