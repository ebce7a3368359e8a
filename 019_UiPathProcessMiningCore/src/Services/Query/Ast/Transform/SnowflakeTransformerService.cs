/*
 * Rewrites a generic SQL syntax tree into Snowflake-specific form and formats bind-parameter names
 * for it. TransformToTarget chains one Transform pass per node type. Group-by constants become
 * null, and bitwise operators, text types and apply joins are swapped for Snowflake node types.
 * Temporary table creation is validated, and describe-tables and describe-columns commands are
 * replaced by SELECT queries over INFORMATION_SCHEMA. The two Replace helpers build those queries,
 * filtering by the first table's schema and the listed table names, all passed as text parameters.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

public class SnowflakeTransformerService : SqlTargetTransformerServiceBase
{
    /// <summary>
    /// Produces one-based positional names, adding underscores only when a name is given: index 0
    /// with an empty name gives ":1", and index 2 with name "x" gives ":_3_x".
    /// </summary>
    protected override string FormatParameterName(int index, string name) => $":{(string.IsNullOrEmpty(name) ? string.Empty : "_")}{index + 1}{(string.IsNullOrEmpty(name) ? string.Empty : "_")}{name}";

    protected override INode TransformToTarget(INode root)
    {
        // Each Transform call returns a new tree that the next pass works on, so every pass sees
        // the output of the passes before it.
        return root.Transform((GroupBy gb) =>
        {
            // Grouping by a null constant produces the same groups as grouping by any other
            // constant, so swapping it in keeps the result.
            // Snowflake considers BooleanPrimitiveReference + Constant in `group by` clause as an integer ordinal expression.
            var newGb = gb with { Expressions = gb.Expressions.Select(x => x is IConstant ? new ConstantNull() : x).ToList<IGroupByExpression>() };
            return newGb;
        }).Transform((BitwiseAnd n) => new Snowflake.BitwiseAnd(n.Lhs, n.Rhs)).Transform((BitwiseOr n) => new Snowflake.BitwiseOr(n.Lhs, n.Rhs)).Transform((BitwiseXor n) => new Snowflake.BitwiseXor(n.Lhs, n.Rhs)).Transform((BitwiseNot n) => new Snowflake.BitwiseNot(n.Argument))
            .Transform((CreateOrReplaceTableFromQuery create) =>
            {
                // Only temporary tables are checked; any other mode, or a valid name, returns the
                // node unchanged.
                if (create.Transient == TransientMode.Temporary && !Identifier.IsValidIdentifier(create.TableName.Value))
                {
                    throw new BadRequestException(ErrorMessageKeys.InvalidTableId, ("error", $"Temporary table name '{create.TableName.Value}' is not a valid identifier."));
                }
                return create;
            })
            .Transform((DataTypeText n) => new Snowflake.DataTypeText(n.Limit))
            .Transform((DescribeTables node) => ReplaceDescribeTables(node))
            .Transform((DescribeColumns node) => ReplaceDescribeColumns(node))
            .Transform((TableSourceApply n) => new Snowflake.TableSourceJoinLateral(n.Lhs, n.Rhs, n.ApplyType));
    }

    private static SelectClause ReplaceDescribeTables(DescribeTables node)
    {
        var selectColumnList = new List<IColumn>
        {
            new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"), new ColumnAlias("Name")),
            new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_TYPE"), new ColumnAlias("Type"))
        };

        // Requires at least one table with the first being a SchemaLevelResource, otherwise First
        // or the null-forgiving cast throws; the schemas of later tables are ignored.
        var schema = (node.Tables.First() as SchemaLevelResource)!.Schema;
        var fromTables = new List<ITableSource>
        {
            new SchemaLevelResource("INFORMATION_SCHEMA", "TABLES")
        };

        // For tables s.A and s.B this builds TABLE_SCHEMA = 's' AND TABLE_NAME IN ('A', 'B'), with
        // each value bound as a text parameter rather than written into the SQL.
        var andExpression = new AndNode(
        [
            new BooleanOperatorEqual(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_SCHEMA"), new ParameterValue(schema, new DataTypeText())),
            new InOperator(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"), new ExpressionList(
                node.Tables.Select(table => new ParameterValue(table.Value, new DataTypeText())).ToList()
            ))
        ]);

        // Unused clauses are passed as null!, and rows come back sorted by table name.
        return new SelectClause(
            null!,
            selectColumnList,
            new From(fromTables[0]),
            new Where(andExpression),
            null!,
            null!,
            new OrderBy(new[] { new SortColumn(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"), SortOrder.Ascending) }),
            null!
        );
    }

    private static SelectClause ReplaceDescribeColumns(DescribeColumns node)
    {
        // Nullable maps IS_NULLABLE = 'YES' to 1 cast to boolean, and any other value to 0 cast to
        // boolean.
        var selectColumnList = new List<IColumn>
        {
            new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_NAME"), new ColumnAlias("TableName")),
            new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.COLUMN_NAME"), new ColumnAlias("ColumnName")),
            new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ColumnAlias("DataType")),
            new ColumnExpression(new IfNode(new BooleanOperatorEqual(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.IS_NULLABLE"), new ConstantText("YES")), new Cast(new ConstantInteger(1), new DataTypeBoolean()), new Cast(new ConstantInteger(0), new DataTypeBoolean())), new ColumnAlias("Nullable"))
        };

        // Same precondition as in ReplaceDescribeTables: the first table must be a
        // SchemaLevelResource, and only its schema is used.
        var schema = (node.Tables.First() as SchemaLevelResource)!.Schema;
        var fromTables = new List<ITableSource>
        {
            new SchemaLevelResource("INFORMATION_SCHEMA", "COLUMNS")
        };

        var andExpression = new AndNode(
        [
            new BooleanOperatorEqual(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_SCHEMA"), new ParameterValue(schema, new DataTypeText())),
            new InOperator(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_NAME"), new ExpressionList(
                node.Tables.Select(table => new ParameterValue(table.Value, new DataTypeText())).ToList()
            ))
        ]);

        // Sorting by table name and then ordinal position keeps each table's columns together in
        // their defined order.
        var orderBy = new OrderBy(new[] { new SortColumn(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_NAME"), SortOrder.Ascending), new SortColumn(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.ORDINAL_POSITION"), SortOrder.Ascending) });

        return new SelectClause(
            null!,
            selectColumnList,
            new From(fromTables[0]),
            new Where(andExpression),
            null!,
            null!,
            orderBy,
            null!
        );
    }
}
