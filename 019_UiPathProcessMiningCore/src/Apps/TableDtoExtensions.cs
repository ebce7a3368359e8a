/*
 * Turns a table DTO's reference fields into foreign-key DTOs by looking up each referenced field
 * id in a map from primary-key field id to table, then pairing that table's id with the
 * referencing column; unknown ids throw.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps;

public static partial class TableDtoExtensions
{
    public static HashSet<DataModelForeignKeyDto> ForeignKeysFromReferences(this TableDto table, Dictionary<FieldId, TableDto> pkIdToTable)
        => table.Fields
            .OfType<ReferenceFieldDto>()
            .Select((ReferenceFieldDto fk) =>
            {
                if (false == pkIdToTable.TryGetValue(fk.Reference, out var referencedTable))
                {
                    throw new ProcessAppModelFieldNotFoundException(new Dictionary<string, string> { ["id"] = fk.Reference.Value });
                }

                return new DataModelForeignKeyDto(referencedTable.Id, fk.Column);
            })
            .ToHashSet();
}
