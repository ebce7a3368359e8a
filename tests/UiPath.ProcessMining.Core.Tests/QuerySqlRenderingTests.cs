/*
 * Builds query trees by hand, compiles each with DataQueryCompiler and the SQL Server or Snowflake
 * transformer, and compares the exact SQL text. Most cases run for both dialects, with InlineData
 * supplying the parts that differ: count function, text literal, limit syntax, parameter marker
 * and table creation. The trees also exercise rewrites applied before printing: constant branches
 * are dropped, CTEs are hoisted or inlined, and aggregates over schema tables get their own
 * subqueries.
 */
using Dapper;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// Trees compiled for each warehouse dialect the way the query executor compiles them.
/// </summary>
public class QuerySqlRenderingTests
{
    /// <summary>
    /// Picks the transformer for the dialect and compiles the tree with no cancellation.
    /// </summary>
    private static CommandDefinition Compile(INode tree, bool sqlServer) =>
        new DataQueryCompiler(sqlServer ? new SqlServerTransformerService() : new SnowflakeTransformerService())
            .Compile(tree, CancellationToken.None);

    [Theory]
    [InlineData(false, "COUNT(*)", "'NL'", "ORDER BY \"t\".\"city\" ASC\nLIMIT 10")]
    [InlineData(true, "COUNT_BIG(*)", "N'NL'", "ORDER BY \"t\".\"city\" ASC OFFSET 0 ROWS FETCH NEXT 10 ROWS ONLY")]
    public void SelectWithWhereGroupByAndLimit(bool sqlServer, string count, string text, string orderAndLimit)
    {
        // The ConstantTrue inside the AND is dropped, leaving the country test alone and without
        // parentheses.
        var select = new SelectClause(
            columns: [new ColumnExpression(new ColumnReference("t.city")), new ColumnExpression(new CountStar(), new ColumnAlias("n"))],
            from: new From(new TableName("t")),
            where: new Where(new AndNode([new ConstantTrue(), new BooleanOperatorEqual(new ColumnReference("t.country"), new ConstantText("NL"))])),
            groupBy: new GroupBy(new ColumnReference("t.city")),
            orderBy: new OrderBy(new ColumnReference("t.city"), SortOrder.Ascending),
            limit: new Limit(new ConstantInteger(10)));

        // SQL Server counts with COUNT_BIG, prefixes text with N and limits with OFFSET/FETCH;
        // Snowflake uses COUNT, plain quotes and LIMIT.
        Assert.Equal(
            $"SELECT\n\"t\".\"city\",\n{count} AS \"n\"\nFROM \"t\"\nWHERE \"t\".\"country\" = {text}\nGROUP BY \"t\".\"city\"\n{orderAndLimit}",
            Compile(select, sqlServer).CommandText);
    }

    [Theory]
    [InlineData(false, ":1")]
    [InlineData(true, "@0")]
    public void JoinOnInlineCteBecomesWithClauseAndBindsParameter(bool sqlServer, string parameter)
    {
        var totals = new CteAlias("totals");
        var totalsSelect = new SelectClause(
            columns: [new ColumnExpression(new ColumnReference("o.customer")), new ColumnExpression(new Sum(new ColumnReference("o.amount")), new ColumnAlias("total"))],
            from: new From(new TableName("o")),
            groupBy: new GroupBy(new ColumnReference("o.customer")));
        // The CTE sits inline as the join's right side; the compiler lifts it into a WITH clause
        // and refers to it by its alias.
        var query = new SelectClause(
            columns: [new ColumnExpression(new ColumnReference("c.name")), new ColumnExpression(new CteColumnReference(totals, "total"))],
            from: new From(new TableSourceJoin(
                new TableNameWithAlias(new TableName("customers"), new TableAlias("c")),
                new InlineCommonTableExpression(totals, totalsSelect),
                JoinType.LeftOuter,
                new BooleanOperatorEqual(new ColumnReference("c.id"), new CteColumnReference(totals, "customer")))),
            where: new Where(new BooleanOperatorGreater(new CteColumnReference(totals, "total"), new ParameterValue(100, new DataTypeNumeric()))));

        // The value 100 is bound as a parameter instead of printed: Snowflake marks it :1 and SQL
        // Server @0.
        var command = Compile(query, sqlServer);

        Assert.Equal(
            "WITH \"totals\" AS (\nSELECT\n\"o\".\"customer\",\nSUM(\"o\".\"amount\") AS \"total\"\nFROM \"o\"\nGROUP BY \"o\".\"customer\"\n)\n" +
            "SELECT\n\"c\".\"name\",\n\"totals\".\"total\"\nFROM \"customers\" AS \"c\"\n" +
            $"LEFT OUTER JOIN \"totals\" ON \"c\".\"id\" = \"totals\".\"customer\"\nWHERE \"totals\".\"total\" > {parameter}",
            command.CommandText);
        // The compiled parameters are DynamicParameters, read back by marker name to check the
        // value 100.
        var parameters = (DynamicParameters)command.Parameters!;
        Assert.Equal(100, parameters.Get<int>(parameter));
    }

    [Theory]
    [InlineData(false, "'NL'")]
    [InlineData(true, "N'NL'")]
    public void PassThroughCteIsInlinedAndConstantBranchesDrop(bool sqlServer, string text)
    {
        var nl = new CteAlias("nl");
        // The CTE only selects and filters one table, so it is inlined. Its column becomes t.city,
        // and its WHERE is joined with the outer one by AND.
        var query = new SelectClause(
            columns: [new ColumnExpression(new CteColumnReference(nl, "city"), new ColumnAlias("c"))],
            from: new From(new InlineCommonTableExpression(nl, new SelectClause(
                columns: [new ColumnExpression(new ColumnReference("t.city"))],
                from: new From(new TableName("t")),
                where: new Where(new BooleanOperatorEqual(new ColumnReference("t.country"), new ConstantText("NL")))))),
            where: new Where(new OrNode([new ConstantFalse(), new Not(new IsNullOperator(new CteColumnReference(nl, "city")))])));

        // The OR with ConstantFalse reduces to its other branch, the NOT IS NULL test.
        Assert.Equal(
            $"SELECT\n\"t\".\"city\" AS \"c\"\nFROM \"t\"\nWHERE (\"t\".\"country\" = {text} AND NOT(\"t\".\"city\" IS NULL))",
            Compile(query, sqlServer).CommandText);
    }

    [Fact]
    public void SqlServerComputesEachAggregateOfASchemaTableInItsOwnSubquery()
    {
        // TransformSchema qualifies table t with schema s.
        var select = IQueryExecutor.TransformSchema("s", new SelectClause(
            columns: [new ColumnExpression(new Min(new ColumnReference("x")), new ColumnAlias("lo")), new ColumnExpression(new Max(new ColumnReference("x")), new ColumnAlias("hi"))],
            from: new From(new TableName("t"))));

        // On SQL Server, MIN and MAX each become a scalar subquery of their own, aliased lo and
        // hi.
        Assert.Equal(
            "SELECT\n(\nSELECT\nMIN(\"x\")\nFROM \"s\".\"t\"\n) AS \"lo\",\n(\nSELECT\nMAX(\"x\")\nFROM \"s\".\"t\"\n) AS \"hi\"",
            Compile(select, sqlServer: true).CommandText);
    }

    [Theory]
    [InlineData(false, "CREATE OR REPLACE TRANSIENT TABLE \"cases\" AS\nSELECT\n\"o\".\"id\"\nFROM \"o\"")]
    [InlineData(true, "DROP TABLE IF EXISTS \"cases\";\nSELECT\n\"o\".\"id\"\nINTO \"cases\"\nFROM \"o\";\nCREATE CLUSTERED COLUMNSTORE INDEX \"__cci:cases\" ON \"cases\"")]
    public void CreateTableFromQuery(bool sqlServer, string expected)
    {
        // Replace, transient and columnstore modes. Snowflake emits one CREATE OR REPLACE
        // TRANSIENT TABLE. SQL Server drops the table, selects INTO it and adds a clustered
        // columnstore index.
        var create = new CreateOrReplaceTableFromQuery(
            new TableName("cases"),
            new SelectClause(columns: [new ColumnExpression(new ColumnReference("o.id"))], from: new From(new TableName("o"))),
            ReplaceMode.Replace, TransientMode.Transient, IndexMode.ColumnStore);

        Assert.Equal(expected, Compile(create, sqlServer).CommandText);
    }
}
