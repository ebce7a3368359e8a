/*
 * Carries the optional parts of a query's materialization details, each of which may be null, and
 * combines two instances into a new one. Merge takes each part on its own: dictionaries are merged
 * by key, collections are unioned, and for single values the argument's non-null value replaces
 * this one's. MergeFields turns field infos into a partial instance and sends it through Merge.
 */
using System.Collections.Immutable;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

public record MaterializationDetailsDto(
    // Dictionary : Table Name -> FQN
    IDictionary<string, string> TableFqns = null,

    // Adhoc extra fields (using in query serialization)
    IReadOnlyCollection<ExtraFieldDto> ExtraFields = null,

    // OptimizationHints
    IReadOnlyCollection<OptimizationHintDto> OptimizationHints = null,

    // Existing Fields
    ISet<string> ExistingFields = null,

    IngestionVersionSet IngestionVersion = null,

    // Database Columns
    IDictionary<string, IReadOnlyCollection<DatabaseColumnDto>> DatabaseColumns = null,

    DataModelDto DataModel = null,

    // Tables that were exported to UiPath Storage Bucket. Dictionary<TableName, TableS3Path>
    IDictionary<string, string> ExportedTables = null
)
{
    private static IEnumerable<T> Union<T>(IEnumerable<T> left, IEnumerable<T> right)
    {
        // If either side is null, the other is returned as is, and null if both are. Otherwise
        // Enumerable.Union drops duplicates by default equality.
        return left is null || right is null ? left ?? right : left.Union(right);
    }

	private static IDictionary<T, T2> MergeIfNonNull<T, T2>(IDictionary<T, T2> a, IDictionary<T, T2> b)
	{
		// The resolver passed to Merge keeps b's value, so on a key conflict the second dictionary
		// wins.
		return a is null || b is null
			? a ?? b
			: a.Merge(b, (_, secondValue) => secondValue);
	}

    public MaterializationDetailsDto Merge(MaterializationDetailsDto other)
    {
        var tableFqns = MergeIfNonNull(this.TableFqns, other.TableFqns);
        var exportedTables = MergeIfNonNull(this.ExportedTables, other.ExportedTables);

        var extraFields = Union(this.ExtraFields, other.ExtraFields)?.ToList();
        var optimizationHints = Union(this.OptimizationHints, other.OptimizationHints)?.ToList();
        var existingFields = Union(this.ExistingFields, other.ExistingFields)?.ToHashSet();
        // The other instance's ingestion version and data model take precedence unless they are
        // null.
        var ingestionVersion = other.IngestionVersion ?? this.IngestionVersion;
        var dataModel = other.DataModel ?? this.DataModel;

        // When both sides have columns, each table's list is flattened into (table name, column)
        // pairs keyed by table for MergeDatabaseColumns. Otherwise the non-null side is kept as
        // is.
        var databaseColumns = DatabaseColumns is not null && other.DatabaseColumns is not null
            ? this.MergeDatabaseColumns((this.DatabaseColumns.Union(other.DatabaseColumns).SelectMany(x => x.Value.Select(dto => (x.Key, dto)))), x => x.Item1, x => x.dto)
            : this.DatabaseColumns ?? other.DatabaseColumns;

        return new MaterializationDetailsDto(tableFqns,
            extraFields,
            optimizationHints,
            existingFields,
            ingestionVersion,
            databaseColumns,
            dataModel,
            exportedTables);
    }

    public MaterializationDetailsDto MergeFields(ExtraFieldInfo[] fields, IDictionary<string, string> tableFqns = null)
    {
        // Columns are grouped by each field's table. Because this instance comes first in Merge, a
        // tableFqns entry with the same table name replaces this instance's entry.
        return this.Merge(new MaterializationDetailsDto
        {
            DatabaseColumns = fields.GroupBy(x => x.Dto.Table)
                .ToDictionary(x => x.Key, g => g.Select(x => new DatabaseColumnDto(x.Dto.Field.Column, x.Dto.Field.Id, x.DataType)).ToList() as IReadOnlyCollection<DatabaseColumnDto>),
            ExistingFields = fields.Select(x => x.Dto.DbId).ToHashSet(),
            ExtraFields = fields.Select(x => new ExtraFieldDto(x.Dto.Table, x.Dto.Field)).ToList(),
            TableFqns = tableFqns,
        });
    }
}
