using System.Data;
using Dapper;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.ErrorReporting.UserMessageContainer;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The steps that join the miner's deviation and inefficiency tables onto an app of two processes
/// sharing one cases table.
/// </summary>
public class QueryServicesStepOrderTests
{
    /// <summary>Answers each description with the given columns of the described table; records the rest as SQL.</summary>
    private sealed class Warehouse(params DescribeColumns.ColumnInfo[] columns) : IQueryExecutor
    {
        public QueryServicesMaterializationStepTests.Warehouse Recorded { get; } = new();
        public Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken) =>
            query is DescribeColumns d
                ? Task.FromResult((IEnumerable<T>)columns.Where(c => d.Tables.OfType<TableName>().Any(t => t.Value == c.TableName)).ToList())
                : Recorded.QueryWarehouseAsync<T>(query, cancellationToken);
        public Task ExecuteWarehouseAdminCommandAsync(IStatement statement, CancellationToken cancellationToken) =>
            Recorded.ExecuteWarehouseAdminCommandAsync(statement, cancellationToken);
        public Task<(IDbConnection Connection, CommandDefinition CommandDef)> GetConnectionAndCommandAsync(IQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<T> TryExecuteWarehouseQueryAsync<T>(Func<Task<T>> func) => func();
    }

    private sealed class Alerts : ILogger<JoinInefficienciesMaterializationStepService>
    {
        public List<string> Messages { get; } = [];
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) => Messages.Add(formatter(state, exception));
    }

    private static AppModel App()
    {
        var app = new AppModel { SupportsMultiProcess = true };
        var cases = new Table("Cases", "Cases", false);
        var caseId = new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Text, false, false, cases);
        cases.AddField(caseId);
        app.AddTable(cases);
        var casesDefinition = new ProcessCasesDefinition(caseId, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!);
        foreach (var id in new[] { "p", "q" })
            app.Processes.Add(new ProcessDefinition(new ProcessId(id), id, MinerType.Inductive, casesDefinition, null!, null!, null!, null!, null!, null!, null!, null!, null!));
        return app;
    }

    private static readonly IMaterializationContext Context = new MaterializationContext(
        MaterializeMode.Materialize, new AppModelDto(), new MaterializationDetailsDto(), null!, "dbt");

    private static DescribeColumns.ColumnInfo Column(string table, string column, string type) => new(table, new ColumnId(column), type, true);

    [Fact]
    public async Task DeviationsOfEachVariationAreJoinedOntoItsCases()
    {
        // Only p was aligned; q wrote no deviations.
        var warehouse = new Warehouse(Column("__pmt_pVARIATION_DEVIATIONS", "VARIATION_ID", "NUMBER"),
            Column("__pmt_pVARIATION_DEVIATIONS", "DEVIATION", "TEXT"), Column("__pmt_pVARIATION_DEVIATIONS", "ACCEPTED", "BOOLEAN"));
        var user = new UserMessages();
        var step = new JoinProcessMinerVariationDeviationsMaterializationStepService(warehouse, new QueryServicesModelOnlyUnionTests.Provider(App()),
            new MessageReportingService(user, NullLogger<MessageReportingService>.Instance, new HostingEnvironment(), new DummyTelemetryService()));

        var details = await step.Execute(Context, default);

        Assert.Equal(["CREATE OR ALTER VIEW \"__qm_jvd_pVARIATION_DEVIATIONS\" AS\nSELECT\n\"__pmt_pMINED_CASES\".\"CASE_ID\",\n"
            + "\"__pmt_pVARIATION_DEVIATIONS\".\"VARIATION_ID\",\n\"__pmt_pVARIATION_DEVIATIONS\".\"DEVIATION\",\n\"__pmt_pVARIATION_DEVIATIONS\".\"ACCEPTED\"\n"
            + "FROM \"__pmt_pVARIATION_DEVIATIONS\"\nINNER JOIN \"__pmt_pMINED_CASES\" ON \"__pmt_pVARIATION_DEVIATIONS\".\"VARIATION_ID\" = \"__pmt_pMINED_CASES\".\"VARIATION_ID\""],
            warehouse.Recorded.Sql);
        Assert.Equal("__qm_jvd_pVARIATION_DEVIATIONS", details.TableFqns["__pmt_pVARIATION_DEVIATIONS"]);
        Assert.Single(user.Messages);
        // The fields carry the ids the process's deviation definition resolves, the case id as a reference.
        var caseRef = Assert.IsType<ReferenceFieldDto>(details.ExtraFields.First().Field);
        Assert.Equal(new FieldId("CaseId"), caseRef.Reference);
        Assert.Equal(new[] { "CASE_ID", "VARIATION_ID", "DEVIATION", "ACCEPTED" }.Select(c => JoinProcessMinerUtils.GetInternalPmtFieldId("pVARIATION_DEVIATIONS", new ColumnId(c))),
            details.ExtraFields.Select(f => f.Field.Id));
    }

    [Fact]
    public async Task InefficienciesLinkToCasesOrAreLeftOutWithAnAlert()
    {
        // p's tables link inefficiencies to cases; q's cases table lacks CASE_ID.
        var warehouse = new Warehouse(Column("__pmt_pINEFFICIENCIES", "INEFFICIENCY_ID", "NUMBER"), Column("__pmt_pINEFFICIENCIES", "INEFFICIENCY", "TEXT"),
            Column("__pmt_pINEFFICIENCY_CASES", "INEFFICIENCY_ID", "NUMBER"), Column("__pmt_pINEFFICIENCY_CASES", "CASE_ID", "TEXT"),
            Column("__pmt_qINEFFICIENCIES", "INEFFICIENCY_ID", "NUMBER"), Column("__pmt_qINEFFICIENCY_CASES", "INEFFICIENCY_ID", "NUMBER"));
        var log = new Alerts();
        var step = new JoinInefficienciesMaterializationStepService(warehouse, new QueryServicesModelOnlyUnionTests.Provider(App()), log);

        var details = await step.Execute(Context, default);

        Assert.Empty(warehouse.Recorded.Sql);
        Assert.Equal(["__pmt_pINEFFICIENCIES.INEFFICIENCY_ID", "__pmt_pINEFFICIENCIES.INEFFICIENCY", "__pmt_pINEFFICIENCY_CASES.INEFFICIENCY_ID", "__pmt_pINEFFICIENCY_CASES.CASE_ID"],
            details.ExtraFields.Select(f => f.DbId));
        Assert.IsType<IdFieldDto>(details.ExtraFields.First().Field);
        var toInefficiency = Assert.IsType<ReferenceFieldDto>(details.ExtraFields.ElementAt(2).Field);
        Assert.Equal(details.ExtraFields.First().Field.Id, toInefficiency.Reference);
        Assert.Equal(new FieldId("CaseId"), ((ReferenceFieldDto)details.ExtraFields.Last().Field).Reference);
        Assert.Contains("__pmt_qINEFFICIENCY_CASES", Assert.Single(log.Messages));
    }
}
