/*
 * Holds a data model as a set of table DTOs plus an optional process list, which is null when
 * omitted, and carries the current version set unless initialized otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

public record DataModelDto(
    HashSet<DataModelTableDtoBase> Tables,
    List<IProcessDto> Processes = default)
{
    public DataModelVersionSet Version { get; init; } = DataModelVersionSet.CurrentVersion();

    public HashSet<string> GetTableList()
        => Tables.Select(t => t.Name).ToHashSet();

    /// <summary>
    /// Checks if a table is inside a data model.
    /// </summary>
    public bool ContainsTable(Table table, IAppObjectResolver resolver)
    {
        // Only Object-type entries are resolved by name through the resolver and compared with the
        // given table by equality; entries of other types are skipped.
        return Tables.Where(t => t.Type == DataModelTableType.Object).Select(t => resolver.GetTable(t.Name)).Contains(table);
    }
}
