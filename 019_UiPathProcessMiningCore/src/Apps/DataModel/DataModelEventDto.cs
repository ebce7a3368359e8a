/*
 * Describes an event table whose activity and end columns are required, while start, user, cost,
 * ordering, parent-event and other event columns are optional and default to null.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Model;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

public record DataModelEventDto(
    string Name,
    HashSet<DataModelForeignKeyDto> ForeignKeys,
    ColumnId? PrimaryKey,
    ColumnId ActivityColumn,
    ColumnId EndColumn,
    ColumnId? StartColumn = default,
    ColumnId? UserColumn = default,
    ColumnId? AutomatedColumn = default,
    ColumnId? OrderColumn = default,
    ColumnId? ProcessingTimeColumn = default,
    ColumnId? EventCostColumn = default,
    ColumnId? PtsJobIdColumn = default,
    ColumnId? ActionCenterTaskIdColumn = default,
    ColumnId? ParentEventIdColumn = default)
    : DataModelTableDtoBase(Name, ForeignKeys, PrimaryKey)
{
    /// <summary>
    /// Reports Event so that code filtering Tables by type, such as ContainsTable's Object filter,
    /// handles this entry apart from object tables.
    /// </summary>
    public override DataModelTableType Type => DataModelTableType.Event;
}
