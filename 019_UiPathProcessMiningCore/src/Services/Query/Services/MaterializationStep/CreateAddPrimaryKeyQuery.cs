/*
 * Creates or replaces a view over a table that copies the table's existing columns and adds a
 * generated integer key column, then returns that key as an extra field of the table. Each key
 * value is offset plus multiplier times the row number.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public static class CreateAddPrimaryKeyQuery
{
    public static async Task<ExtraFieldDto> AddPrimaryKey(
        Table table,
        IQueryExecutor queryExecutor,
        string viewName,
        ColumnId columnName,
        FieldId fieldId,
        CancellationToken cancellationToken,
        int multiplier = 1,
        int offset = 0,
        IdField? existingPrimaryKey = null)
    {
        // The new key's column is left out of the copied columns, so the alias added below never
        // meets an existing column of the same name; Distinct drops repeated column references.
        var newPk = new IdFieldDto(columnName, fieldId);
        // Rows are numbered in the order of a subquery on the existing key column, or on a
        // constant null when none is given. Since ROW_NUMBER starts at 1, offset 100 with
        // multiplier 2 gives keys 102, 104, 106 and so on.
        var selectQuery = new CreateOrReplaceViewFromQuery(
            new TableName(viewName),
            new SelectClause(
                null,
                table.ColumnFields.Values.Where(f => f.Exists && f.Column != newPk.Column)
                    .Select(field =>
                        new ColumnExpression(field.ToColumnReference))
                    .Distinct()
                    .Append(new ColumnExpression(
                        new Addition(
                            new ConstantInteger(offset),
                            new Multiplication(
                                new ConstantInteger(multiplier),
                                new Over(
                                    new RowNumber(),
                                    null,
                                    new OrderBy(
                                        new InlineSubQuery(new SelectClause(null, [new ColumnExpression(
                                            existingPrimaryKey?.ColumnReferenceOrConstantNull() ??
                                            new ConstantNull())])),
                                        SortOrder.Ascending)))),
                        new ColumnAlias(newPk.Column))).ToList(),
                new From(new TableName(table.Fqn))),
            ReplaceMode.Replace);
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(selectQuery, cancellationToken);
        return new ExtraFieldDto(table.Id, newPk);
    }
}
