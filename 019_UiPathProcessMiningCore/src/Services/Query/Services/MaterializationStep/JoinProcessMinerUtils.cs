using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Field ids of the columns of the tables the process miner writes.
/// </summary>
public static class JoinProcessMinerUtils
{
    /// <summary>The internal field id of a mined table's column, the same on every run.</summary>
    public static FieldId GetInternalPmtFieldId(string minedTable, ColumnId column) =>
        Utils.GenerateInternalFieldId(QueryConstants.PmtPrefixed(minedTable), column);

    /// <summary>The field id of a mined table's column that an app with processes shows as a process field.</summary>
    public static FieldId GetProcessPmtFieldId(string minedTable, ColumnId column) =>
        new($"{minedTable}__{column.Value}");

    /// <summary>The id a mined table's column gets in the table model, the internal id the resolver looks up.</summary>
    public static FieldId GetTableModelFieldId(string minedTable, ColumnId column) =>
        GetInternalPmtFieldId(minedTable, column);

    /// <summary>
    /// Whether a warehouse table gets a clustered column-store index from the input-index step: a
    /// table the process miner wrote (PMT prefix) has none, while the tables the materialization
    /// writes get theirs when created (IndexMode.ColumnStore), and a table holds only one clustered
    /// index. The provider holds nothing about a table name and is not consulted.
    /// </summary>
    public static bool ShouldUseColumnStore(IAppModelProviderService appModelProviderService, string table) =>
        QueryConstants.IsProcessFieldPrefixed(table);

    /// <summary>
    /// Builds the model of a table the process miner wrote: each field gets the table model id of
    /// its column and the column name as display; the warehouse's columns of tableFqn tell which
    /// fields exist and their database types.
    /// </summary>
    public static async Task<Table> CreateTableModel(AppModel app, IQueryExecutor queryExecutor,
        CancellationToken cancellationToken, string tableName, string tableFqn, params ColumnFieldDto[] fields)
    {
        var columns = (await queryExecutor.QueryWarehouseAsync(new DescribeColumns([new TableName(tableFqn)]), cancellationToken))
            .GroupBy(c => c.ColumnName.Value, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        var table = new Table(tableName, tableFqn, false);
        foreach (var dto in fields)
        {
            var info = columns.GetValueOrDefault(dto.Column.Value);
            var field = dto with { Id = GetTableModelFieldId(tableName, dto.Column), Display = dto.Display ?? dto.Column.Value };
            table.AddField(IField.FromDto(field, table, info is not null, false, false,
                info is null ? ColumnDataType.Unknown : ColumnDataTypeParser.Parse(info.DataType), app.Resolver));
        }
        return table;
    }

    /// <summary>
    /// The extra fields that put the columns of a mined table model that exist in the warehouse on
    /// table tableId, each under its table model id and with the type the warehouse gave it.
    /// </summary>
    public static IEnumerable<ExtraFieldInfo> ExistingExtraFields(Table minedTable, string tableId, IEnumerable<ColumnFieldDto> fields) =>
        fields.Select(dto => (dto, field: (ColumnField)minedTable.Fields[GetTableModelFieldId(minedTable.Id, dto.Column)]))
            .Where(x => x.field.Exists)
            .Select(x => new ExtraFieldInfo(new ExtraFieldDto(tableId, x.dto with { Id = x.field.Id }), x.field.DatabaseType));
}
