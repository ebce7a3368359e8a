/*
 * Immutable records describe which source tables an extraction reads, with optional fields, joins
 * and incremental settings, and carry the outcomes of starting a job, polling its status and
 * testing a connection.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors
{
    /// <summary>
    /// Record equality compares Fields and Joins by reference, so copies holding equal but separate
    /// sets are unequal.
    /// </summary>
    public record ExtractionTable(
        string SourceName,
        string? DestinationName = null,
        string? SettingName = null,
        ISet<ExtractionField>? Fields = null,
        ISet<ExtractionTableJoin>? Joins = null,
        bool GlobalDateFilter = false,
        bool IsOptional = false,
        ExtractionIncrementalConfiguration? IncrementalConfig = null);

    public record ExtractionTableJoin(
        string JoinOperator,
        string LeftTableName,
        string RightTableName,
        ISet<ExtractionTableJoinFields> FieldMappings);

    public record ExtractionTableJoinFields(string LeftTableField, string RightTableField);

    public record ExtractionJobStartStatus(bool Success, string? ErrorDetails);

    public record ExtractionJobStatus(string Status, string StatusMessage, bool IsSystemError);

    public record ExtractionConnectionStatus(bool Success, string? ErrorDetails);
}
