/*
 * Builds an in-memory app whose only table, Cases, has a numeric id, a numeric Amount and a text
 * Region. It then asks the SQL Server percentile service for percentiles over that table, through
 * a warehouse that records SQL. One request succeeds and two are rejected, and afterwards the
 * recorded SQL and the returned values are checked.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Percentile;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// Percentiles of a field over an app of one cases table, as SQL Server text.
/// </summary>
public class QueryServicesPercentileTests
{
    [Fact]
    public async Task PercentilesOfTheNewestRowsAndOnlyOfNumbers()
    {
        var app = new AppModel();
        var cases = new Table("Cases", "Cases", false);
        cases.AddField(new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Number, false, false, cases));
        cases.AddField(new ColumnField(new ColumnFieldDto(new ColumnId("Amount"), DataKind.Numeric, new FieldId("Amount")), true, ColumnDataType.Number, false, false, cases));
        cases.AddField(new ColumnField(new ColumnFieldDto(new ColumnId("Region"), DataKind.Nominal, new FieldId("Region")), true, ColumnDataType.Text, false, false, cases));
        app.AddTable(cases);
        app.TableGraph = new TableGraph(new HashSet<Table> { cases });
        var executor = new QueryServicesMaterializationStepTests.Warehouse((object)Array.Empty<object>());
        var service = new SqlServerQueryPercentileService(executor);

        // Fractions 0.5 and 0.9 become the columns percentile_0 and percentile_1, numbered in
        // request order.
        var result = await service.GetPercentileAsync(app, new QueryPercentileRequest(app.Fields[new FieldId("Amount")], [0.5, 0.9], new FilterSpec()), default);
        // Region is a text field, so it is rejected as a percentile source.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetPercentileAsync(app, new QueryPercentileRequest(app.Fields[new FieldId("Region")], [0.5], new FilterSpec()), default));
        // A fraction of 1.0 is rejected, even on the numeric Amount field.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetPercentileAsync(app, new QueryPercentileRequest(app.Fields[new FieldId("Amount")], [1.0], new FilterSpec()), default));

        // Single holds only because neither rejected request recorded any SQL.
        var sql = executor.Sql.Single();
        // The CTE keeps at most 100000 rows, those with the highest Case_ID. DISTINCT over the
        // OVER() window results folds the per-row values into one row.
        Assert.StartsWith("WITH \"__limit\" AS (\nSELECT\n\"Cases\".\"Amount\" AS \"__Field:Amount\"\nFROM \"Cases\"\n"
            + "ORDER BY \"Cases\".\"Case_ID\" DESC OFFSET 0 ROWS FETCH NEXT 100000 ROWS ONLY\n)\nSELECT DISTINCT\n"
            + "PERCENTILE_CONT(0.5) WITHIN GROUP (ORDER BY \"__limit\".\"__Field:Amount\") OVER() AS \"percentile_0\",\n"
            + "PERCENTILE_CONT(0.9) WITHIN GROUP (ORDER BY \"__limit\".\"__Field:Amount\") OVER() AS \"percentile_1\",", sql);
        // One value comes back per requested fraction, in order; both are null from this recording
        // warehouse.
        Assert.Equal([null, null], result.Values);
    }
}
