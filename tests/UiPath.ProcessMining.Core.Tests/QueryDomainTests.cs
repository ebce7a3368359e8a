/*
 * Exercises the query construction pipeline on one shared app model. A request's builder turns it
 * into a query tree, the compiler renders that as SQL Server text, and the result is compared with
 * the expected SQL or checked for parts of it. Cases has a calculated Net field and Events
 * references Cases, so the tests show how a filter on one table reaches the other, how calculated
 * fields get their own source CTE, and how metrics from different tables are merged. Two tests
 * instead run Snowflake-dialect SQL on SQLite through the query executor and format the rows.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Computational;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// Queries the construction code builds for an app of two tables (cases, and events that reference
/// them), compiled to SQL Server text.
/// </summary>
public class QueryDomainTests
{
    /// <summary>
    /// Built once and shared by all tests, so tests that add fields take a fresh model from NewApp
    /// instead of changing this one.
    /// </summary>
    private static readonly AppModel App = NewApp();

    /// <summary>
    /// The reference field on Events points its Case_ID column at the cases' CaseId field. With
    /// both tables in the table graph, the compiled SQL joins them on "Cases"."Case_ID" =
    /// "Events"."Case_ID".
    /// </summary>
    private static AppModel NewApp()
    {
        var app = new AppModel();
        var cases = new Table("Cases", "Cases", false);
        cases.AddField(new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Number, false, false, cases));
        cases.AddField(Column(cases, "Amount", DataKind.Numeric, ColumnDataType.Number));
        cases.AddField(Column(cases, "Discount", DataKind.Numeric, ColumnDataType.Number));
        cases.AddField(Column(cases, "Region", DataKind.Nominal, ColumnDataType.Text));
        // Net = Amount - Discount. It compiles to an IIF that yields NULL when the case id is
        // NULL, inside a calculated field source CTE.
        cases.AddField(new CalculatedField(app.Resolver, new CalculatedFieldDto(
            new OperatorSubtractDto { Left = Ref("Amount"), Right = Ref("Discount") }, DataKind.Numeric, new FieldId("Net")), true, false, cases));
        var events = new Table("Events", "Events", false);
        events.AddField(new IdField(new IdFieldDto(new ColumnId("Event_ID"), new FieldId("EventId")), true, ColumnDataType.Number, false, false, events));
        events.AddField(new ReferenceField(new ReferenceFieldDto(new FieldId("CaseId"), new ColumnId("Case_ID"), new FieldId("EventCase")), true, ColumnDataType.Number, false, events, app.Resolver));
        events.AddField(Column(events, "Activity", DataKind.Nominal, ColumnDataType.Text));
        events.AddField(Column(events, "Time", DataKind.Timestamp, ColumnDataType.TimestampNtz));
        app.AddTable(cases).AddTable(events);
        app.TableGraph = new TableGraph(new HashSet<Table> { cases, events });
        return app;
    }

    /// <summary>
    /// The field id equals the column name, so Field("Amount") finds this column.
    /// </summary>
    private static ColumnField Column(Table table, string name, DataKind kind, ColumnDataType type) =>
        new(new ColumnFieldDto(new ColumnId(name), kind, new FieldId(name)), true, type, false, false, table);

    private static FieldReferenceDto Ref(string id) => new() { Reference = new FieldId(id) };

    private static IField Field(string id) => App.Fields[new FieldId(id)];

    private static Filter Approved(bool invert = false) => new StringValueFilter(Field("Activity"), ["Approve"], invert);

    /// <summary>
    /// The 10 passed to Build becomes the row limit, FETCH NEXT 10 ROWS ONLY, in the details query.
    /// </summary>
    private static CommandDefinition Compile(DataRequestBase request) =>
        new DataQueryCompiler(new SqlServerTransformerService())
            .Compile(request.Builder.Build(App, 10, null!, request), CancellationToken.None);

    /// <summary>
    /// The filter goes in as a single group that holds a single filter.
    /// </summary>
    private static DetailsDataRequest Details(Filter filter) =>
        new(App, new DetailsDataQueryBuilder(), new DetailsDataRecordsToResponseFormatter())
        {
            Columns = [Field("CaseId"), Field("Net")],
            Filters = new FilterSpec { Filters = [[filter]] },
        };

    /// <summary>
    /// Results are grouped by Region, and the non-matching null record is hidden unless a test
    /// overrides it.
    /// </summary>
    private static MetricDataRequest Metrics(params (string Key, Aggregate Aggregate)[] metrics) =>
        new(App, new MetricDataQueryBuilder(), new MetricDataRecordsToResponseFormatter(), NonMatchingNullRecord.Hide)
        {
            Metrics = metrics.ToDictionary(m => m.Key, m => new Metric(m.Aggregate)),
            GroupBy = [Field("Region")],
        };

    [Fact]
    public void CaseDetailsWithACalculatedFieldKeepCasesWhoseEventsMatchTheFilter()
    {
        // The Activity filter is on Events but the columns are on Cases, so it becomes an IN
        // subquery of case ids over a full outer join of the two tables. Its value is bound as @0
        // rather than written into the SQL.
        var command = Compile(Details(Approved()));

        Assert.Equal("""
            WITH "__CalculatedFieldSource:0" AS (
            SELECT
            IIF("Cases"."Case_ID" IS NULL, NULL, ("Cases"."Amount" - "Cases"."Discount")) AS "Net",
            "Cases"."Case_ID" AS "CaseId"
            FROM "Cases"
            )
            SELECT
            "__CalculatedFieldSource:0"."CaseId" AS "__Field:CaseId",
            "__CalculatedFieldSource:0"."Net" AS "__Field:Net"
            FROM "__CalculatedFieldSource:0"
            WHERE "__CalculatedFieldSource:0"."CaseId" IN (
            SELECT
            "Cases"."Case_ID" AS "__Field:CaseId"
            FROM "Cases"
            FULL OUTER JOIN "Events" ON "Cases"."Case_ID" = "Events"."Case_ID"
            WHERE (NOT("Events"."Activity" IS NULL) AND "Events"."Activity" IN (@0))
            )
            ORDER BY (SELECT NULL) OFFSET 0 ROWS FETCH NEXT 10 ROWS ONLY
            """, command.CommandText);
        Assert.Equal("Approve", ((DynamicParameters)command.Parameters!).Get<string>("@0"));
    }

    [Fact]
    public void InvertedValueFilterNegatesItsWholeConditionAndFlipsNullInclusion()
    {
        // Putting null among the values adds an IS NULL branch, and inversion wraps the whole
        // condition in NOT, so NULL activities are excluded.
        var withNull = new StringValueFilter(Field("Activity"), ["Approve", null!], true);

        Assert.Contains(
            "WHERE NOT((\"Events\".\"Activity\" IS NULL OR (NOT(\"Events\".\"Activity\" IS NULL) AND \"Events\".\"Activity\" IN (@0))))",
            Compile(Details(withNull)).CommandText);
        // IncludesNull flips with inversion: the plain filter excludes null, its inverse includes
        // null, and the inverse of a filter that listed null excludes it.
        Assert.False(withNull.IncludesNull);
        Assert.True(Approved(invert: true).IncludesNull);
        Assert.False(Approved().IncludesNull);
    }

    [Fact]
    public void MetricsOverBothTablesAreAggregatedApartAndJoinedOnTheirGroup()
    {
        // Both counts are on Events and share the first aggregation; the filtered one becomes
        // COUNT over IIF(condition, id, NULL). The Net sum reads Cases through the calculated
        // source, so it gets a second aggregation. The two aggregations are then merged on Region
        // with COALESCE.
        var sql = Compile(Metrics(
            ("events", new CountAggregate(null, Field("EventId"), null)),
            ("approved", new CountAggregate(null, Field("EventId"), [Approved()])),
            ("net", new SumAggregate(null, Field("Net"), [])))).CommandText;

        Assert.Contains("""
            "__Aggregation:0" AS (
            SELECT
            COUNT("Events"."Event_ID") AS "__Aggregate:events:0",
            COUNT(IIF((NOT("Events"."Activity" IS NULL) AND "Events"."Activity" IN (@0)), "Events"."Event_ID", NULL)) AS "__Aggregate:approved:0",
            "Cases"."Region" AS "__Field:Region"
            FROM "Events"
            FULL OUTER JOIN "Cases" ON "Cases"."Case_ID" = "Events"."Case_ID"
            GROUP BY "Cases"."Region"
            ),
            "__Aggregation:1" AS (
            SELECT
            SUM("__CalculatedFieldSource:1"."Net") AS "__Aggregate:net:0",
            "__CalculatedFieldSource:1"."Region" AS "__Field:Region"
            FROM "__CalculatedFieldSource:1"
            GROUP BY "__CalculatedFieldSource:1"."Region"
            ),
            "__JoinSubQuery:MergeAggregatesMetric" AS (
            SELECT
            COALESCE("__Aggregation:0"."__Field:Region", "__Aggregation:1"."__Field:Region") AS "__Field:Region",
            """, sql);
        // Plain equality never matches two NULL regions, so the join adds an explicit both-NULL
        // case to keep the null group together.
        Assert.Contains(
            """FULL OUTER JOIN "__Aggregation:1" ON ("__Aggregation:0"."__Field:Region" = "__Aggregation:1"."__Field:Region" OR ("__Aggregation:0"."__Field:Region" IS NULL AND "__Aggregation:1"."__Field:Region" IS NULL))""",
            sql);
    }

    [Fact]
    public async Task MetricRowsRunOnTheWarehouseAreFormattedUnderTheMetricKeysAndGroupBy()
    {
        // The attached in-memory database is named s, matching the schema the test warehouse
        // service returns.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        // NL sums 10 + 5 = 15 and BE has 7, which are the two rows expected below.
        await connection.ExecuteAsync("ATTACH DATABASE ':memory:' AS s; CREATE TABLE s.Cases (Case_ID INT, Amount REAL, Region TEXT); INSERT INTO s.Cases VALUES (1, 10, 'NL'), (2, 5, 'NL'), (3, 7, 'BE')");
        var request = Metrics(("amount", new SumAggregate(null, Field("Amount"), [])));
        // The SQL is compiled with the Snowflake transformer and executed here by SQLite.
        var executor = new QueryExecutor(new QueryExecutorTests.Warehouse("s"), new QueryExecutorTests.Pool(connection), new DataQueryCompiler(new SnowflakeTransformerService()));

        var rows = await executor.QueryWarehouseAsync<dynamic>(request.Builder.Build(App, 10, null!, request), default);
        // The formatter returns columns keyed by group-by field and by metric key, with rows in
        // matching positions, so zipping Region with amount pairs them up.
        var result = request.Formatter.Format(request, rows.Cast<IDictionary<string, object?>>());

        // Sorting the pairs makes the check independent of the order in which groups come back.
        Assert.Equal([("BE", 7.0), ("NL", 15.0)], result["Region"].Zip(result["amount"], (r, a) => ((string)r!, (double)a!)).Order());
    }

    [Fact]
    public async Task TheNonMatchingNullRecordIsAddedToTheRowsOfTheWarehouse()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        await connection.ExecuteAsync("ATTACH DATABASE ':memory:' AS s; CREATE TABLE s.Cases (Case_ID INT, Amount REAL, Region TEXT); INSERT INTO s.Cases VALUES (1, 10, 'NL'), (2, 5, 'NL'), (3, 7, 'BE')");
        // The with expression copies the request and switches the non-matching null record on.
        var request = Metrics(("amount", new SumAggregate(null, Field("Amount"), []))) with { NonMatchingNullRecord = NonMatchingNullRecord.Show };
        var executor = new QueryExecutor(new QueryExecutorTests.Warehouse("s"), new QueryExecutorTests.Pool(connection), new DataQueryCompiler(new SnowflakeTransformerService()));

        var rows = await executor.QueryWarehouseAsync<dynamic>(request.Builder.Build(App, 10, null!, request), default);
        var result = request.Formatter.Format(request, rows.Cast<IDictionary<string, object?>>());

        // Besides the two groups, a row with a null region and a null amount appears, and it sorts
        // first.
        Assert.Equal([(null, null), ("BE", 7.0), ("NL", 15.0)], result["Region"].Zip(result["amount"], (r, a) => ((string?)r, (double?)a)).Order());
    }

    /// <summary>
    /// A calculated field RegionTotal = aggregateBy(expression, Region) on Cases, compiled for a
    /// user with one row rule per given region, each filtering Cases.
    /// </summary>
    private static string RegionTotal(ExpressionNodeDto expression, params string[] ruleRegions)
    {
        // A fresh model is needed because this method adds a field and may set rule filters.
        var app = NewApp();
        var cases = app.Tables["Cases"];
        cases.AddField(new CalculatedField(app.Resolver, new CalculatedFieldDto(
            new FunctionAggregateByDto { Groupings = [Ref("Region")], Expression = expression }, DataKind.Numeric, new FieldId("RegionTotal")), true, false, cases));
        // With no regions, no rule filters are set. Otherwise each region becomes a rule on Cases
        // that keeps that region, and the rules are OR-combined.
        if (ruleRegions.Length > 0)
            app.CombinedRuleFilters = new CombineOrFilter([.. ruleRegions.Select(region =>
                new TableWithFilter(cases, [new StringValueFilter(app.Fields[new FieldId("Region")], [region], false)], false))], false);
        var request = new DetailsDataRequest(app, new DetailsDataQueryBuilder(), new DetailsDataRecordsToResponseFormatter())
        {
            Columns = [cases.Fields[new FieldId("RegionTotal")]],
        };
        return new DataQueryCompiler(new SqlServerTransformerService()).Compile(request.Builder.Build(app, 10, null!, request), CancellationToken.None).CommandText;
    }

    /// <summary>
    /// With two rules that both filter Cases, the sum still appears as an ordinary aggregate
    /// column.
    /// </summary>
    [Fact]
    public void AggregateByIsComputedForRowRulesThatAllFilterOneTable() =>
        Assert.Contains("SUM(\"Cases\".\"Amount\") AS \"__Aggregate:FunctionAggregateBy:0:0\"",
            RegionTotal(new SumAggregateDto { Argument = Ref("Amount") }, "NL", "BE"));

    [Fact]
    public void AnAggregateRepeatedInsideAggregateByIsComputedOnce()
    {
        // Without filters (null in the JSON) the two sums are one and the same aggregate.
        var sum = new SumAggregateDto { Argument = Ref("Amount"), Filters = null! };

        // The same DTO on both sides of the addition yields a single SUM column, which the
        // addition then reads twice from __Aggregation:0.
        var sql = RegionTotal(new OperatorAddDto { Left = sum, Right = sum });

        Assert.Contains("""
            SELECT
            SUM("Cases"."Amount") AS "__Aggregate:FunctionAggregateBy:0:0",
            "Cases"."Region" AS "__Field:Region"
            FROM "Cases"
            GROUP BY "Cases"."Region"
            """, sql);
        Assert.Contains("""("__Aggregation:0"."__Aggregate:FunctionAggregateBy:0:0" + "__Aggregation:0"."__Aggregate:FunctionAggregateBy:0:0")""", sql);
    }

    [Fact]
    public void AggregateFilteredOnAnotherTableThanItsFieldIsRejected()
    {
        // Net belongs to Cases while the Approved filter is on Events, so compiling fails with
        // this key instead of producing SQL.
        var request = Metrics(("net", new SumAggregate(null, Field("Net"), [Approved()])));

        var error = Assert.Throws<BadRequestException>(() => Compile(request));

        Assert.Equal(ErrorMessageKeys.AggregateFilterOnDifferentTableThanAggregate, error.ErrorMessageKey);
    }

    [Fact]
    public void HeatmapCountsEventsPerActivityInEachIntervalTheSplitPointsCut()
    {
        // One split point cuts time into two intervals. Number 0 has no start and the split point,
        // bound as @0, as its end; number 1 follows.
        var request = AnimationHeatmapDataRequest.FromDto(new AnimationHeatmapDataRequestDto
        {
            GroupBy = [new FieldId("Activity")],
            IntervalSplitPoints = [new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc)],
            CountField = new FieldId("EventId"),
            EndTimeField = new FieldId("Time"),
        }, App);

        var sql = Compile(request).CommandText;

        Assert.StartsWith("WITH \"__HeatmapIntervals\" AS (\nSELECT\n0 AS \"IntervalNumber\",\nNULL AS \"IntervalStart\",\n@0 AS \"IntervalEnd\"\nUNION ALL\nSELECT\n1 AS", sql);
        // A null bound counts as open. Otherwise an event's time must be before the interval end
        // and at or after its start, and distinct event ids are counted per activity and interval
        // number.
        Assert.EndsWith("""
            COUNT(DISTINCT "Events"."Event_ID") AS "__count"
            FROM "Events"
            INNER JOIN "__HeatmapIntervals" ON (("__HeatmapIntervals"."IntervalEnd" IS NULL OR "Events"."Time" < "__HeatmapIntervals"."IntervalEnd") AND ("__HeatmapIntervals"."IntervalStart" IS NULL OR "Events"."Time" >= "__HeatmapIntervals"."IntervalStart"))
            GROUP BY "Events"."Activity", "__HeatmapIntervals"."IntervalNumber"
            """, sql);
    }
}
