/*
 * Null-safe accessors over a MaterializationDetailsDto. When a DTO property is null, each getter
 * returns an empty collection or a value computed from the app model or table, so callers need no
 * null checks. Database column metadata is keyed by table id. The dictionary-wide getter removes
 * duplicate columns, and the per-table getters and ColumnExists read through it. The ingestion
 * version defaults to the initial version set and decides whether an untyped column is reported as
 * legacy ingestion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

public static class MaterializationDetailsExtensions
{
    public static IDictionary<string, string> GetTableFqns(this MaterializationDetailsDto dto) => dto.TableFqns ?? new Dictionary<string, string>();

    public static IReadOnlyCollection<ExtraFieldDto> GetExtraFields(this MaterializationDetailsDto dto) => dto.ExtraFields ?? [];

    public static IEnumerable<ColumnFieldDto> GetExtraFields(this MaterializationDetailsDto dto, TableDto table) => dto.GetExtraFields().Where(ef => ef.Table == table.Id).Select(ef => ef.Field);

    /// <summary>
    /// Flattens the dictionary into (table entry, column) pairs and drops repeats keyed on the
    /// entry's text plus the column name. It then regroups by entry, so a table listing columns a,
    /// b, a yields a, b. Tables with an empty column list produce no pairs and are absent from the
    /// result.
    /// </summary>
    public static IDictionary<string, IReadOnlyCollection<DatabaseColumnDto>> GetDatabaseColumns(this MaterializationDetailsDto dto) => (dto.DatabaseColumns ?? new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>()).SelectMany(x => x.Value.Select(databaseColumnDto => (x, databaseColumnDto))).DistinctBy(x => $"{x.x}.{x.databaseColumnDto.Column}").GroupBy(x => x.x).ToDictionary(x => x.Key.Key, x => (IReadOnlyCollection<DatabaseColumnDto>)x.Select(y => y.databaseColumnDto).ToList());

    public static IReadOnlyCollection<DatabaseColumnDto> GetDatabaseColumns(this MaterializationDetailsDto dto, TableDto table)
        => dto.GetDatabaseColumns().TryGetValue(table.Id, out var dbColumns) ? dbColumns.DistinctBy(x => x.Column).ToList() : [];

    public static IReadOnlyCollection<DatabaseColumnDto> GetDatabaseColumns(this MaterializationDetailsDto dto, Table table)
        => dto.GetDatabaseColumns().TryGetValue(table.Id, out var dbColumns) ? dbColumns.DistinctBy(x => x.Column).ToList() : [];

    /// <summary>
    /// Incoming items are grouped into per-table lists by tableSelector. Lists for a table already
    /// present are combined through Override, matched on Column.
    /// </summary>
    public static IDictionary<string, IReadOnlyCollection<DatabaseColumnDto>> MergeDatabaseColumns<T>(this MaterializationDetailsDto dto, IEnumerable<T> columns, Func<T, string> tableSelector, Func<T, DatabaseColumnDto> columnSelector)
        => dto.DatabaseColumns.Merge(columns.GroupBy(tableSelector).ToDictionary(x => x.Key, x => (IReadOnlyCollection<DatabaseColumnDto>)x.Select(columnSelector).ToList()),
            (l, r) => l.Override(x => x.Column, r).ToList());

    public static IReadOnlyCollection<OptimizationHintDto> GetOptimizationHints(this MaterializationDetailsDto dto) => dto.OptimizationHints ?? [];

    /// <summary>
    /// A non-null ExistingFields set takes precedence; otherwise the set holds the DbId of every
    /// column field in the app.
    /// </summary>
    public static ISet<string> GetExistingColumns(this MaterializationDetailsDto dto, AppModel app) => dto.ExistingFields ?? app.ColumnFields().Values.Select(f => f.DbId).ToHashSet();

    /// <summary>
    /// The fallback builds "tableId.column" strings from the table's own column fields plus the
    /// extra fields registered for that table.
    /// </summary>
    public static ISet<string> GetExistingColumns(this MaterializationDetailsDto dto, TableDto t) =>
        dto.ExistingFields ?? t.Fields.OfType<ColumnFieldDto>().Concat(dto.GetExtraFields(t)).Select(f => $"{t.Id}.{f.Column}").ToHashSet();

    public static ColumnDataType GetDatabaseColumnType(this MaterializationDetailsDto dto, string table, ColumnId column)
    {
        // Takes the first entry matching both table and column; if none matches, the type below
        // becomes Unknown.
        var dbColumn = (dto.DatabaseColumns ?? new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>())
            .Where(x => x.Key == table)
            .SelectMany(x => x.Value.Where(dbc => dbc.Column == column))
            .FirstOrDefault();
        var type = dbColumn?.DataType ?? ColumnDataType.Unknown;

        // Unknown is turned into LegacyIngestion only when the version set lacks V5x1. A set that
        // includes V5x1 keeps Unknown.
        return !dto.IncludesIngestionVersion(IngestionVersions.V5x1) && type == ColumnDataType.Unknown ? ColumnDataType.LegacyIngestion : type;
    }

    /// <summary>
    /// The dto itself may be null here; that case yields InitialVersion.
    /// </summary>
    public static IngestionVersionSet GetIngestionVersion(this MaterializationDetailsDto dto) => dto?.IngestionVersion ?? IngestionVersionSet.InitialVersion;
    public static bool IncludesIngestionVersion(this MaterializationDetailsDto dto, Semver.SemVersion version) => dto.GetIngestionVersion().IncludesVersion(version);

    /// <summary>
    /// Returns false for a null column or a table with no column list.
    /// </summary>
    public static bool ColumnExists(this MaterializationDetailsDto dto, string tableName, ColumnId? column)
        => column.HasValue && dto.GetDatabaseColumns().TryGetValue(tableName, out var dbColumns) && dbColumns.Any(c => c.Column == column);
}
