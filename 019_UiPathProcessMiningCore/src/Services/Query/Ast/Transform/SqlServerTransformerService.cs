/*
 * Rewrites a dialect-neutral query tree into a form SQL Server can run. It does this through one
 * long chain of type-based rewrite steps in TransformToTarget. Each step receives the tree
 * returned by the step before it, so nodes built by early steps are changed again by later ones.
 * Some examples are the describe queries, the table-creation helpers and the MERGE rewrite. The
 * private helpers build the INFORMATION_SCHEMA queries and the MERGE node. FormatParameterName
 * sets how parameters built by the base transformer are named in SQL Server text.
 */
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;
using static UiPath.ProcessMining.Core.ExceptionHandling.ErrorMessageKeys;
namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

/// <summary>
/// SQL Server target of the shared SQL transformer base. The base class calls the two overrides
/// here, one to rewrite the tree and one to name parameters.
/// </summary>
public class SqlServerTransformerService : SqlTargetTransformerServiceBase
{
    /// <summary>
    /// Returns the fully rewritten root. No state is kept between calls, so the result depends only
    /// on the tree passed in.
    /// </summary>
    protected override INode TransformToTarget(INode root)
    {
        // Order in this chain matters. The describe rewrites run first, so the IfNode,
        // DataTypeBoolean, ConstantText and SelectClause nodes they build are converted by the
        // later steps. The first SelectClause step moves Limit into a SqlServer.OrderBy with
        // OFFSET/FETCH and sets Limit to null, so the second SelectClause step never sees a limit.
        // ConstantTrue nodes built by the CreateTable step are turned into 1 = 1 by the
        // ConstantTrue step that follows. The Avg and Division steps skip an argument that is
        // already a float Cast, so running them again does not stack casts.
        return root
            .Transform<DescribeTables>(node => ReplaceDescribeTables(node))
            .Transform<DescribeColumns>(node => ReplaceDescribeColumns(node))
            .Transform<Any>(n => new Max(n.Argument))
            .Transform<AnyBoolean>(n => new SqlServer.AnyBoolean(n.Argument))
            .Transform<MinBoolean>(n => new SqlServer.MinBoolean(n.Argument))
            .Transform<DataTypeBoolean>(_ => new SqlServer.DataTypeBoolean())
            .Transform<DataTypeTimestamp>(_ => new SqlServer.DataTypeTimestamp())
            .Transform<ConstantDateTime>(c => new SqlServer.ConstantDateTime(c.Value))
            .Transform<DataTypeDate>(_ => new SqlServer.DataTypeTimestamp())
            .Transform<IfNode>(n => new SqlServer.IfNode(n.Condition, n.TrueValue, n.FalseValue))
            .Transform<BitwiseAnd>(op => op with {Lhs = new Cast(op.Lhs, new DataTypeBigInt()), Rhs = new Cast(op.Rhs, new DataTypeBigInt())})
            .Transform<BitwiseOr>(op => op with {Lhs = new Cast(op.Lhs, new DataTypeBigInt()), Rhs = new Cast(op.Rhs, new DataTypeBigInt())})
            .Transform<BitwiseXor>(op => op with {Lhs = new Cast(op.Lhs, new DataTypeBigInt()), Rhs = new Cast(op.Rhs, new DataTypeBigInt())})
            .Transform<BitwiseNot>(op => op with {Argument = new Cast(op.Argument, new DataTypeBigInt())})
            .Transform<Modulo>(n => new SqlServer.Modulo(n.Lhs, n.Rhs))
            .Transform<DataTypeVariant>(n => new SqlServer.DataTypeVariant())
            .Transform<ToCharWithFormat>(n => new SqlServer.ToCharWithFormat(n.Argument, n.Format))
            .Transform<ConstantText>(n => new SqlServer.ConstantUnicodeText(n.Value))
            .Transform<TimeStampDiff>(n => new SqlServer.TimeStampDiff(n.Unit, n.Argument1, n.Argument2))
            .Transform<JsonExtractPathText>(n => new SqlServer.JsonValue(n.JsonExpression, n.Path))
            .Transform<CurrentSessionId>(a => new ConstantNull())
            .Transform<LastQueryId>(a => new ConstantNull())
            .Transform<Avg>(n => n.Argument is Cast { ResultType: DataTypeFloat } ? n : new Avg(new Cast(n.Argument, new DataTypeFloat())))
            .Transform<Division>(n => n.Rhs is Cast { ResultType: DataTypeFloat } ? n : new Division(n.Lhs, new Cast(n.Rhs, new DataTypeFloat())))
            .Transform<PercentileApprox>(n => new SqlServer.ApproxPercentileCont(n.PercentileValue, n.Field))
            .Transform<Merge>(node => ReplaceMerge(node))
            .Transform<ContainsOperator>(n => n.CaseSensitive
                ? n
                : new SqlServer.ContainsOperatorCaseInsensitiveSql(n.Operand, n.Pattern, n.EscapeCharacter))
            .Transform<SelectClause>(clause => clause with
            {
                OrderBy = clause.Limit != null
                    ? new SqlServer.OrderBy(clause.OrderBy, new SqlServer.OffsetFetch(clause.Limit))
                    : new SqlServer.OrderBy(clause.OrderBy, null),
                Limit = null
            })
            .Transform<SelectClause>(select =>
            {
                // The per-column subquery rewrite applies only when the FROM target is a
                // schema-level table and there is no WHERE, GROUP BY or DISTINCT. Because of this,
                // the Distinct copied into each inner query below is always null.
                if (select.From?.TableSource is not SchemaLevelResource || select.Where != null ||
                    select.GroupBy != null || select.Distinct != null)
                {
                    // Any other shape of query is returned unchanged, and the OrderBy it got from
                    // the previous step is kept.
                    return select;
                }

                // The rewrite also needs at least two columns, each a ColumnExpression that
                // contains an aggregating function. For example, SELECT MIN(a) AS x, MAX(b) AS y
                // FROM s.t becomes SELECT (SELECT MIN(a) FROM s.t) AS x, (SELECT MAX(b) FROM s.t)
                // AS y. Each inner column has no alias, the outer column keeps the original alias,
                // and With, OrderBy and Limit stay on the outer query.
                if (select.Columns.Count < 2 ||
                    select.Columns.All(column => column is ColumnExpression) == false ||
                    !select.Columns.All(column => column.Collect<IFunction>().Any(function => function.IsAggregation))) return select;

                // For nested queries we choose different strategy than HANA universal transformation.
                // Due to the SQL Server bug with statistics recalculation we cannot aggregate over a multi-column derived table.
                // This should help optimize the query in both directions.
                return new SelectClause(
                    null,
                    select.Columns.OfType<ColumnExpression>()
                        .Select(column => new ColumnExpression(new InlineSubQuery(new SelectClause(
                            select.Distinct,
                            [new ColumnExpression(column.Expression, null)],
                            select.From,
                            null,
                            null,
                            null,
                            null,
                            null)), column.Alias))
                        .ToList(),
                    null,
                    null,
                    null,
                    select.With,
                    select.OrderBy,
                    select.Limit);
            })
            .Transform<GroupBy>(gb => gb with
            {
                Expressions = gb.Expressions.Select(x => x is IConstant ? new GroupByGrandTotal() : x).ToList()
            })
            .Transform<CreateOrReplaceTableFromQuery>(create =>
            {
                // The variant check looks for SqlServer.DataTypeVariant, not the neutral type,
                // because an earlier step in the chain has already replaced every neutral variant
                // type. If the definition contains such a column and a column-store index is
                // requested, a NotSupportedException is thrown before any statement is built.
                if (create.IndexMode == IndexMode.ColumnStore &&
                    create.Collect<SqlServer.DataTypeVariant>().Any())
                    throw new NotSupportedException(
                        $"SQL Server does not support creating a column-store index on columns with type '{new SqlServer.DataTypeVariant().DebugString()}'");

                // A temporary table must have a name that starts with '#'. Otherwise the request
                // fails with a BadRequestException keyed by InvalidTableId. A name such as
                // "#stage" passes and "stage" is rejected.
                if (create.Transient == TransientMode.Temporary && !create.TableName.Value.StartsWith('#'))
                {
                    // The error carries a single "error" detail entry with the reason, under the
                    // InvalidTableId message key.
                    throw new BadRequestException(InvalidTableId,
                        ("error", "SQL Server temporary table name must start with '#'"));
                }

                // The statements are emitted in a fixed order: an optional drop, then SELECT INTO,
                // then an optional index. The index step needs the table that SELECT INTO creates,
                // and SELECT INTO needs any old table dropped first.
                List<IStatement> statements = [];
                // Only ReplaceMode.Replace adds the DROP TABLE IF EXISTS. With any other mode, the
                // SELECT INTO runs against whatever table already exists under that name.
                if (create.Replace == ReplaceMode.Replace)
                    statements.Add(new SqlServer.DropTableIfExists(create.TableName));

                // SELECT INTO both creates the table and fills it from the definition query, so no
                // separate column list is needed.
                statements.Add(SqlServer.SelectIntoClause.FromSelect(create.TableName, create.Definition));

                // For column-store mode, a clustered column-store index is added after the table
                // is filled.
                if (create.IndexMode == IndexMode.ColumnStore)
                {
                    // The index name is the reserved name built from "cci:" plus the table name.
                    // For table "#stage", the input to ReservedName is "cci:#stage".
                    statements.Add(
                        new SqlServer.AddClusteredColumnStoreIndex(create.TableName,
                            new IndexName(QueryConstants.ReservedName($"cci:{create.TableName.Value}"))));
                }

                // The create node is replaced by a list of one to three statements.
                return new StatementList(statements);
            })
            .Transform<CreateOrReplaceSequence>(sequence => new StatementList([
                new SqlServer.DropSequenceIfExists(sequence.SequenceName),
                new SqlServer.CreateSequence(sequence.SequenceName)
            ]))
            .Transform<CreateOrReplaceViewFromQuery>(create =>
                new SqlServer.CreateOrReplaceViewFromQuery(create.TableName, create.Definition, create.Replace))
            .Transform<CreateTable>(create =>
            {
                // The first entry is null unless the mode is Replace. The condition is true for
                // Replace and None. For KeepExisting, the create runs only when OBJECT_ID of the
                // name is null, meaning no such object exists yet. The wrapped CreateTable gets
                // Replace set to None, because the drop and the condition already carry the
                // replace behavior.
                IStatement[] statements =
                [
                    // SQL server does not have a built-in CREATE OR REPLACE TABLE statement.
                    create.Replace == ReplaceMode.Replace ? new SqlServer.DropTableIfExists(create.Name) : null,
                    new SqlServer.ConditionalStatement(create.Replace != ReplaceMode.KeepExisting ? new ConstantTrue() : new IsNullOperator(new SqlServer.ObjectId(create.Name)), create with { Replace = ReplaceMode.None })
                ];
                // OfType<IStatement> drops the null entry, so a non-Replace create yields only the
                // conditional statement.
                return new StatementList(statements.OfType<IStatement>().ToList());
            })
            .Transform<CreateSchema>(create => new SqlServer.CreateSchema(create.Name))
            .Transform<ConstantTrue>(a => new BooleanOperatorEqual(new ConstantInteger(1), new ConstantInteger(1)))
            .Transform<ConstantFalse>(a => new BooleanOperatorEqual(new ConstantInteger(1), new ConstantInteger(0)))
            .Transform<NextValue>(node => new SqlServer.NextValue(node.SequenceName))
            .Transform<Sha1>(node => new SqlServer.Sha1(node.Message))
            .Transform<CountStar>(node => new SqlServer.CountStar())
            .Transform<DateAdd>(node => node.Part == DateTimePart.MILLISECOND
                ? new DateAdd(DateTimePart.SECOND, new Division(node.Increment, new ConstantInteger(1000)), node.Argument)
                : node)
            .Transform<DateDiff>(node => node.Part == DateTimePart.MILLISECOND
                ? new Multiplication(new ConstantDouble(1000),
                    new DateDiff(DateTimePart.SECOND, node.StartingDateTime, node.EndingDateTime))
                : node)
            .Transform<VariantQuery>(a => throw new NotImplementedException("VariantQuery is not supported in SQL Server."))
            ;
    }

    /// <summary>
    /// Builds the SQL Server MERGE from the neutral node. Only the USING source is changed, and
    /// every other part is passed through as is.
    /// </summary>
    private static SqlServer.SqlServerMerge ReplaceMerge(Merge node)
    {
        // The merge target is used unchanged.
        var mergeInto = node.MergeInto;
        // The USING source is passed through the base class's ReplaceWiths. The result is cast
        // back to ISelect, which assumes ReplaceWiths returns a select for a select input.
        var mergeUsing = node.MergeUsing with {Source = (ISelect)ReplaceWiths(node.MergeUsing.Source)};

        // The With taken here is from the original source, read from node rather than from the
        // rewritten mergeUsing. It goes to SqlServerMerge as its own argument, next to the search
        // condition and the three WHEN branches.
        return new SqlServer.SqlServerMerge(mergeInto, mergeUsing, node.SearchCondition, node.WhenMatched, node.WhenNotMatchedByTarget, node.WhenNotMatchedBySource, node.MergeUsing.Source.With);
    }

    /// <summary>
    /// Answers a describe-tables request with one row per matching table, giving its name and
    /// INFORMATION_SCHEMA table type, sorted by name.
    /// </summary>
    private static SelectClause ReplaceDescribeTables(DescribeTables node)
    {
        // The schema is taken from the first table only, so all requested tables are assumed to
        // share one schema; an empty Tables list throws on First, and an unqualified first entry
        // is looked up in the default schema. Names are passed as parameters, not inlined.
        return new SelectClause(
            null,
            [
                new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"),
                    new ColumnAlias("Name")),
                new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_TYPE"),
                    new ColumnAlias("Type"))
            ],
            new From(
                new SchemaLevelResource("INFORMATION_SCHEMA", "TABLES")),
            new Where(new AndNode([
                new BooleanOperatorEqual(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_SCHEMA"),
                    Schema(node.Tables.First())),
                new InOperator(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"),
                    new ExpressionList(
                        node.Tables.Select(table => new ParameterValue(table.Value, new DataTypeText())).ToList()))
            ])),
            null,
            null,
            new OrderBy([new SortColumn(new ColumnReference("INFORMATION_SCHEMA.TABLES.TABLE_NAME"),
                SortOrder.Ascending)]),
            null
        );
    }

    /// <summary>
    /// Answers a describe-columns request with one row per column: table name, column name, a
    /// portable type label and a nullable flag. Rows are sorted by table name, then by ordinal
    /// position. Like the tables query, it takes the schema only from the first requested table,
    /// and an empty Tables list makes First throw.
    /// </summary>
    private static SelectClause ReplaceDescribeColumns(DescribeColumns node)
    {
        // The CASE maps each SQL Server DATA_TYPE value to a label. For example, 'nvarchar'
        // becomes 'TEXT', 'money' becomes 'NUMBER', 'datetime2' becomes 'DATE' and
        // 'datetimeoffset' becomes 'SQL-Server datetimeoffset'. Unlisted types become 'UNKNOWN'.
        // Nullable is 1 cast to boolean when IS_NULLABLE is 'YES', and 0 otherwise. The neutral
        // IfNode, boolean type and text constants built here are converted by the later steps of
        // the chain.
        return new SelectClause(
            null,
            [
                new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_NAME"),
                    new ColumnAlias("TableName")),
                new ColumnExpression(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.COLUMN_NAME"),
                    new ColumnAlias("ColumnName")),
                new ColumnExpression(new CaseWhen([
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("bigint")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("numeric")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("bit")),
                        new ConstantText("BOOLEAN")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("smallint")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("decimal")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("smallmoney")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("int")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("tinyint")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("money")),
                        new ConstantText("NUMBER")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("float")),
                        new ConstantText("FLOAT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("real")),
                        new ConstantText("FLOAT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("date")),
                        new ConstantText("DATE")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"),
                        new ConstantText("datetimeoffset")), new ConstantText("SQL-Server datetimeoffset")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("datetime2")),
                        new ConstantText("DATE")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"),
                            new ConstantText("smalldatetime")),
                        new ConstantText("DATE")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("datetime")),
                        new ConstantText("DATE")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("time")),
                        new ConstantText("SQL-Server time")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("char")),
                        new ConstantText("TEXT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("varchar")),
                        new ConstantText("TEXT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("text")),
                        new ConstantText("TEXT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                        new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("nchar")),
                        new ConstantText("TEXT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("nvarchar")),
                        new ConstantText("TEXT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("ntext")),
                        new ConstantText("TEXT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("binary")),
                        new ConstantText("BINARY")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("varbinary")),
                        new ConstantText("BINARY")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("image")),
                        new ConstantText("BINARY")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"),
                            new ConstantText("hierarchyid")),
                        new ConstantText("SQL-Server hierarchyid")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"),
                            new ConstantText("uniqueidentifier")),
                        new ConstantText("SQL-Server uniqueidentifier")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("sql_variant")),
                        new ConstantText("VARIANT")),
                    new ConditionAndValue(new BooleanOperatorEqual(
                            new ColumnReference("INFORMATION_SCHEMA.COLUMNS.DATA_TYPE"), new ConstantText("xml")),
                        new ConstantText("SQL-Server xml"))
                ], new ConstantText("UNKNOWN")), new ColumnAlias("DataType")),
                new ColumnExpression(
                    new IfNode(
                        new BooleanOperatorEqual(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.IS_NULLABLE"),
                                new ConstantText("YES")),
                            new Cast(new ConstantInteger(1), new DataTypeBoolean()),
                            new Cast(new ConstantInteger(0), new DataTypeBoolean())),
                    new ColumnAlias("Nullable"))
            ],
            new From(
                new SchemaLevelResource("INFORMATION_SCHEMA", "COLUMNS")),
            new Where(new AndNode([
                new BooleanOperatorEqual(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_SCHEMA"),
                    Schema(node.Tables.First())),
                new InOperator(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_NAME"),
                    new ExpressionList(
                        node.Tables.Select(table => new ParameterValue(table.Value, new DataTypeText())).ToList()))
            ])),
            null,
            null,
            new OrderBy([
                new SortColumn(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.TABLE_NAME"), SortOrder.Ascending),
                new SortColumn(new ColumnReference("INFORMATION_SCHEMA.COLUMNS.ORDINAL_POSITION"),
                    SortOrder.Ascending)]),
            null
        );
    }

    /// <summary>
    /// Reserved names stay unqualified (see IQueryExecutor.TransformSchema), so their tables are in
    /// the caller's default schema, SCHEMA_NAME().
    /// </summary>
    private static IExpression Schema(ITableName table) => table is SchemaLevelResource qualified
        ? new ParameterValue(qualified.Schema, new DataTypeText())
        : new SqlServer.SchemaName(null!);

    protected override string FormatParameterName(int index, string name) =>
        $"@{index}{(string.IsNullOrEmpty(name) ? string.Empty : "#")}{name}";
}
