/*
 * Finds which warehouse columns hold at least one non-null value and builds expressions that stand
 * in for fields that may not exist. GetNonNullColumns collects table and column pairs from
 * GetNonNullTableColumns, and the extension methods turn a missing column into a typed NULL.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public static class NonNullFields
{
    /// <summary>
    /// Runs one warehouse query per table, one after another; a table with no columns runs no query
    /// and adds nothing.
    /// </summary>
    public static async Task<HashSet<TableColumnDto>> GetNonNullColumns(
        IQueryExecutor queryExecutor,
        IDictionary<string, IReadOnlyCollection<DatabaseColumnDto>> columns,
        CancellationToken cancellationToken)
    {
        var existingFields = new HashSet<TableColumnDto>();

        foreach (var (table, tableColumns) in columns)
        {
            var columnsWithNonNullData = await GetNonNullTableColumns(
                queryExecutor,
                table,
                tableColumns.Select(x => x.Column).ToArray(),
                cancellationToken);

            existingFields.UnionWith(tableColumns
                .Where(c => columnsWithNonNullData.Contains(c.Column))
                .Select(c => new TableColumnDto(table, c.Column)));
        }

        return existingFields;
    }

    public static async Task<HashSet<ColumnId>> GetNonNullTableColumns(
        IQueryExecutor queryExecutor,
        string tableName,
        IReadOnlyCollection<ColumnId> columnNames,
        CancellationToken cancellationToken)
    {
        if (columnNames.Count == 0)
        {
            return [];
        }

        var from = new From(new TableName(tableName));
        // Each column becomes CAST(IF(COUNT(col) > 0, 1, 0) AS boolean) under its own name, and
        // COUNT skips NULLs, so the single result row is true only for columns with data. For
        // example, column A all NULL and column B with one value give A false and B true.
        var query = new SelectClause(null,
            columnNames
                .Select(column => new ColumnExpression(new Cast(new IfNode(new BooleanOperatorGreater(new Count(new ColumnReference($"{tableName}.{column}")), new ConstantInteger(0)), new ConstantInteger(1), new ConstantInteger(0)), new DataTypeBoolean()), new ColumnAlias(column)))
                .ToList(),
            from,
            null,
            null,
            null,
            null,
            null
        );

        var result = await queryExecutor.QueryWarehouseAsync<object>(query, cancellationToken);
        var fieldHasNonNullData = (IDictionary<string, object>)result.Single();

        // A column missing from the row, or holding anything other than boolean true, is left out.
        return columnNames.Where(f => fieldHasNonNullData.TryGetValue(f.Value, out var v) && v is true).ToHashSet();
    }

    public static bool FieldExists(ISet<string> existingColumns, ColumnId column, string tableId, FieldId fieldId)
    {
        // With no set of existing columns, every field counts as existing.
        if (existingColumns == null)
        {
            return true;
        }

        return existingColumns.Contains($"{tableId}.{column}")
            || existingColumns.Contains(fieldId.Value);
    }

    public static IExpression ColumnReferenceOrConstantNull(this ColumnField field) => field.ColumnReferenceOrConstantNull(field.DatabaseType);
    /// <summary>
    /// An existing field yields its column reference; a missing field yields NULL cast to the type
    /// from DetermineResultingColumnDataType.
    /// </summary>
    public static IExpression ColumnReferenceOrConstantNull(this ColumnField field, ColumnDataType defaultType) => field is {Exists: true} ? field.ToColumnReference : field.CastFieldAsNull(defaultType);

    public static IExpression CastFieldAsNull(this ColumnField field) => field.CastFieldAsNull(field.DatabaseType);
    public static IExpression CastFieldAsNull(this ColumnField field, ColumnDataType defaultType) => new Cast(new ConstantNull(), field.DetermineResultingColumnDataType(defaultType).ToAst());
    /// <summary>
    /// A known database type on the field wins. A non-null field with Unknown keeps Unknown, and
    /// defaultType is used only when field is null.
    /// </summary>
    public static ColumnDataType DetermineResultingColumnDataType(this ColumnField field, ColumnDataType defaultType) => field is not null and { DatabaseType: not ColumnDataType.Unknown } ? field.DatabaseType : (field?.DatabaseType ?? defaultType);
}
