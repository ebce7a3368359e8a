/*
 * Describes a process table with only a name, foreign keys and an optional primary key.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Model;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

public record DataModelProcessTableDto(
    string Name,
    HashSet<DataModelForeignKeyDto> ForeignKeys,
    ColumnId? PrimaryKey)
    : DataModelTableDtoBase(Name, ForeignKeys, PrimaryKey)
{
    /// <summary>
    /// Tagged Process, so ContainsTable's Object-only check skips it.
    /// </summary>
    public override DataModelTableType Type => DataModelTableType.Process;
}
