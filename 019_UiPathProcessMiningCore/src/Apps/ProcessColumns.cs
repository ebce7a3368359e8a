/*
 * Holds a fixed table of event-log column descriptions keyed by column id and exposes it in two
 * ways: as the whole sequence, or by lookup with a caller-chosen data type. A lookup returns a
 * copy of the stored entry made with a record `with` expression, so the shared table is never
 * changed. Each entry can then build a field id for a given table name, with the prefix picked by
 * whether the column is internal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class ProcessColumns
{
    /// <summary>
    /// Yields the stored entries with their default data types, unlike GetColumn, which overrides
    /// the type.
    /// </summary>
    public static IEnumerable<ProcessColumn> AllColumns 
        => Columns.Values;

    /// <summary>
    /// For example, asking for Order with ColumnDataType.Text gives a record with Kind Numeric and
    /// Type Text. An id not in the table throws ArgumentOutOfRangeException.
    /// </summary>
    public static ProcessColumn GetColumn(ColumnId columnName, ColumnDataType dataType) 
        => Columns.TryGetValue(columnName, out var column) 
            ? column with { Type = dataType }
            : throw new ArgumentOutOfRangeException(nameof(columnName));

    /// <summary>
    /// Every entry here sets IsInternal to false, although the record defaults it to true. Only
    /// Start and End carry a DisplayName.
    /// </summary>
    private static readonly IDictionary<ColumnId, ProcessColumn> Columns = new Dictionary<ColumnId, ProcessColumn>
    {
        { EventLogColumns.Activity , new(EventLogColumns.Activity, DataKind.Nominal, ColumnDataType.Text, IsInternal:false) },
        { EventLogColumns.Order , new(EventLogColumns.Order, DataKind.Numeric, ColumnDataType.Number, IsInternal:false) },
        { EventLogColumns.Start , new(EventLogColumns.Start, DataKind.Timestamp, ColumnDataType.TimestampNtz, IsInternal:false, DisplayName: "Event_start") },
        { EventLogColumns.End , new(EventLogColumns.End, DataKind.Timestamp, ColumnDataType.TimestampNtz, IsInternal:false, DisplayName: "Event_end") },
        { EventLogColumns.User , new(EventLogColumns.User, DataKind.Nominal, ColumnDataType.Text, IsInternal:false) },
        { EventLogColumns.PtsJobId , new(EventLogColumns.PtsJobId, DataKind.Nominal, ColumnDataType.Text, IsInternal:false) },
        { EventLogColumns.ActionCenterTaskId , new(EventLogColumns.ActionCenterTaskId, DataKind.Nominal, ColumnDataType.Text, IsInternal:false) },
        { EventLogColumns.EventCost , new(EventLogColumns.EventCost, DataKind.Currency, ColumnDataType.Number, IsInternal:false) },
        { EventLogColumns.Automated , new(EventLogColumns.Automated, DataKind.Boolean, ColumnDataType.Boolean, IsInternal:false) },
        { EventLogColumns.ProcessingTime, new(EventLogColumns.ProcessingTime, DataKind.Duration, ColumnDataType.Number, IsInternal:false) },
        { EventLogColumns.ThroughputTime, new(EventLogColumns.ThroughputTime, DataKind.Duration, ColumnDataType.Number, IsInternal:false) },
        { EventLogColumns.CycleTime, new(EventLogColumns.CycleTime, DataKind.Duration, ColumnDataType.Number, IsInternal:false) },
        { EventLogColumns.ParentEventId, new(EventLogColumns.ParentEventId, DataKind.Nominal, ColumnDataType.Number, IsInternal:false) },
        { EventLogColumns.EventId, new(EventLogColumns.EventId, DataKind.Nominal, ColumnDataType.Text, IsInternal:false) },
    };

    /// <summary>
    /// Record type, so GetColumn can copy it with `with`, and two entries with equal values compare
    /// equal.
    /// </summary>
    public record ProcessColumn(ColumnId ColumnName, DataKind Kind, ColumnDataType Type, bool IsInternal = true,
        string? DisplayName = null)
    {
        /// <summary>
        /// With table name "Events", an internal column gives "__Events_" plus the column id's
        /// string form, and any other column gives "PFEvents_" plus the same.
        /// </summary>
        public FieldId GetFieldId(string tableName) => IsInternal ? new FieldId($"__{tableName}_{ColumnName}") : new FieldId($"PF{tableName}_{ColumnName}");
    }
}
