/*
 * Assigns field ids to table/column pairs so that ids stay stable between materializations. Create
 * builds two lookups, one from the column fields in the app model and one from the database
 * columns recorded by the last materialization, which also covers columns added through
 * relationships. NewFieldId checks the app model first, then the previous run, and only generates
 * a new id when both miss.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class FieldIdGenerator(
    Dictionary<TableAndColumn, FieldId> appFieldsByTableColumn,
    Dictionary<TableAndColumn, FieldId>? successfulIngestionFieldIdsByTableColumn
) : IFieldIdGenerator
{
    public static FieldIdGenerator Create(
        AppModelDto appModelDto,
        MaterializationDetailsDto? lastMaterializationDetails
    )
    {
        // Sorting by id before DistinctBy means that, if two fields share a table and column, the
        // one with the lowest id wins.
        var appFieldsByTableColumn = appModelDto
                .Data.Tables.SelectMany(table =>
                    table.Fields.OfType<ColumnFieldDto>().Select(field => new { table, field.Id, field.Column })
                )
                .OrderBy(f => f.Id)
                .DistinctBy(f => (f.table.Id, f.Column)) // should not happen
                .ToDictionary(f => new TableAndColumn(f.table.Id, f.Column), f => f.Id)
            ;

        // we need to get the fieldIds from the previous materialisation, including fields from relationships that might get created from the appmodel fiedls 
        var successfulFieldIdsByTableColumn =
            lastMaterializationDetails
                ?.GetDatabaseColumns()
                .SelectMany(entry =>
                    entry.Value.Select(column => new KeyValuePair<TableAndColumn, FieldId>(
                        new TableAndColumn(entry.Key, column.Column),
                        column.Id
                    ))
                )
                .ToDictionary(x => x.Key, x => x.Value)
            ;
        // The second lookup is null when there is no previous materialization, and NewFieldId then
        // skips it.
        return new(appFieldsByTableColumn, successfulFieldIdsByTableColumn);
    }

    /// <summary>
    /// For example, a pair found only in the last materialization keeps its old id, while a pair
    /// found in neither lookup gets an id generated from its table and column.
    /// </summary>
    public FieldId NewFieldId(TableAndColumn key) =>
        appFieldsByTableColumn.TryGetValue(key, out var fieldId)
            ? fieldId
            : successfulIngestionFieldIdsByTableColumn?.TryGetValue(key, out var id) == true
                ? id
                : Utils.GenerateAppJsonFieldId(key.Table, key.ColumnId);
}
