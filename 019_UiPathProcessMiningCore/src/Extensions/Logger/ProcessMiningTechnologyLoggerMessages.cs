/*
 * Declares source-generated ILogger warnings for process metadata lookups. Each one attaches the
 * exception to the log entry and renders a MetadataType into the text.
 */
using System;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Contracts.Pmt.Tables.ProcessMetadata;

namespace UiPath.ProcessMining.Core.Extensions.Logger;

//events allocation: 6xx for process-mining-technology
public static partial class ProcessMiningTechnologyLoggerMessages
{
    [LoggerMessage(Level = LogLevel.Warning,
        EventId = 601,
        Message = "Bad global layout json for type {type}")]
    public static partial void BadGlobalLayout(this ILogger logger, Exception ex, MetadataType type);

    /// <summary>
    /// Adds the name of the table that the record was being read from.
    /// </summary>
    [LoggerMessage(Level = LogLevel.Warning,
        EventId = 602,
        Message = "Error when trying to retrieve record for type {type} from {tableName}")]
    public static partial void ProcessMetadataRecordCannotBeRetrieved(this ILogger logger, Exception ex, MetadataType type, string tableName);
}
