/*
 * Runs the step that unions mined events and transitions with model-only rows, for one process.
 * Its Warehouse answers column descriptions itself and records every other statement through
 * QueryServicesMaterializationStepTests.Warehouse. The Provider returns the test's own AppModel,
 * so the tables and fields the step adds to it can be checked afterwards. Results are checked on
 * that model and on the recorded SQL Server text.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services;
using System.Data;
using Dapper;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>The model-only union step for a single process, mined directly-follows or not.</summary>
public class QueryServicesModelOnlyUnionTests
{
    /// <summary>
    /// Returns the same model for any DTO, so the changes the step makes are visible to the test.
    /// </summary>
    internal sealed class Provider(AppModel app) : IAppModelProviderService
    {
        public AppModel FromDto(AppModelDto dto, AppModelDetails details, bool internalPmtFieldsOptional = false) => app;
        public Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// Answers the description of the mined tables itself, with the given columns of the tables
    /// described: SQL Server's transform of a description needs schema-qualified names, which
    /// internal tables never get. Other queries get the next of the given answers.
    /// </summary>
    private sealed class Warehouse(DescribeColumns.ColumnInfo[] columns, params object[] answers) : IQueryExecutor
    {
        /// <summary>
        /// Descriptions never reach Recorded, so they are not in its Sql and need no queued answer.
        /// </summary>
        public QueryServicesMaterializationStepTests.Warehouse Recorded { get; } = new(answers);
        /// <summary>
        /// For example, with columns given only for __pmt_MINED_NODES, a description of the events
        /// table gets an empty array.
        /// </summary>
        public Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken) =>
            query is DescribeColumns describe
                ? Task.FromResult((IEnumerable<T>)(object)columns.Where(c => describe.Tables.OfType<TableName>().Any(t => t.Value == c.TableName)).ToArray())
                : Recorded.QueryWarehouseAsync<T>(query, cancellationToken);
        public Task ExecuteWarehouseAdminCommandAsync(IStatement statement, CancellationToken cancellationToken) =>
            Recorded.ExecuteWarehouseAdminCommandAsync(statement, cancellationToken);
        public Task<(IDbConnection Connection, CommandDefinition CommandDef)> GetConnectionAndCommandAsync(IQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<T> TryExecuteWarehouseQueryAsync<T>(Func<Task<T>> func) => func();
    }

    [Fact]
    public async Task DirectlyFollowsCopiesTheMinedObjectsMarkedAsMined()
    {
        var app = new AppModel();
        app.Processes.Add(new ProcessDefinition(new ProcessId("p"), "P", MinerType.DirectlyFollows,
            null!, null!, null!, null!, null!, null!, null!, null!, null!, null!));
        // Only MINED_NODES is described, with a NODE_ID column and no ACTIVITY column. No answers
        // are queued, so any query other than a description would fail.
        var warehouse = new Warehouse([new DescribeColumns.ColumnInfo("__pmt_MINED_NODES", new ColumnId("NODE_ID"), "NUMBER", false)]);
        var step = new UnionEventsAndTransitionsWithModelOnlyMaterializationStepService(warehouse, new Provider(app));

        await step.Execute(new MaterializationContext(MaterializeMode.Full, new AppModelDto(), new MaterializationDetailsDto(), null!, "dbt"), default);

        // The step added MINED_NODES to the app model. Its primary key exists, while ACTIVITY,
        // which the description did not list, does not.
        var nodes = app.Tables["MINED_NODES"];
        Assert.True(nodes.PrimaryKey!.Exists);
        Assert.False(nodes.Fields[JoinProcessMinerUtils.GetTableModelFieldId("MINED_NODES", new ColumnId("ACTIVITY"))].Exists);
        // Four statements are recorded. The first wraps __pmt_MINED_EVENTS in a view with all its
        // columns and MODEL_ONLY false. The fourth copies the transitions view into the
        // __qm_MINED_TRANSITIONS table with a columnstore index.
        Assert.Equal(4, warehouse.Recorded.Sql.Count);
        Assert.Equal("CREATE OR ALTER VIEW \"__qm_iview_p_MINED_EVENTS\" AS\nSELECT\n\"__pmt_MINED_EVENTS\".*,\nCAST(0 AS BIT) AS \"MODEL_ONLY\"\nFROM \"__pmt_MINED_EVENTS\"", warehouse.Recorded.Sql[0]);
        Assert.Equal("DROP TABLE IF EXISTS \"__qm_MINED_TRANSITIONS\";\nSELECT\n\"__qm_iview_p_MINED_TRANSITIONS\".*\nINTO \"__qm_MINED_TRANSITIONS\"\nFROM \"__qm_iview_p_MINED_TRANSITIONS\";\n"
            + "CREATE CLUSTERED COLUMNSTORE INDEX \"__cci:__qm_MINED_TRANSITIONS\" ON \"__qm_MINED_TRANSITIONS\"", warehouse.Recorded.Sql[3]);
    }

    [Fact]
    public async Task OtherMinersUnionTheColumnsTheMinedTransitionsTableHas()
    {
        var app = new AppModel();
        var cases = new Table("Cases", "Cases", false);
        cases.AddField(new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Number, false, false, cases));
        cases.AddField(new ColumnField(new ColumnFieldDto(new ColumnId("Name"), DataKind.Nominal, new FieldId("Name")), true, ColumnDataType.Text, false, false, cases));
        // The events table takes the event log name for process p and references Cases through
        // Case_ID.
        var events = new Table(new MultiProcessTables(new ProcessId("p")).EventLogTableName, "Events", false);
        events.AddField(new IdField(new IdFieldDto(new ColumnId("Event_ID"), new FieldId("EventId")), true, ColumnDataType.Number, false, false, events));
        events.AddField(new ReferenceField(new ReferenceFieldDto(new FieldId("CaseId"), new ColumnId("Case_ID"), new FieldId("EventCase")), true, ColumnDataType.Number, false, events, app.Resolver));
        app.AddTable(cases).AddTable(events);
        // The process is built from a V2 DTO over the Cases object with its Name column, with
        // internal fields optional.
        app.Processes.Add(new ProcessV2Dto(new ProcessId("p"), "P", MinerType.Modern,
            new ProcessV2ObjectDto("Cases", new ColumnId("Name")), []).FromDto(app.Resolver, internalFieldsOptional: true));
        // All three mined tables are described, the transitions table with two columns. The arrays
        // holding 500 and 900 answer, in order, the first two queries that are not descriptions.
        var warehouse = new Warehouse([
            new("__pmt_MINED_NODES", new ColumnId("NODE_ID"), "NUMBER", false),
            new("__pmt_MINED_EVENTS", new ColumnId("MINED_EVENT_ID"), "NUMBER", false),
            new("__pmt_MINED_TRANSITIONS", new ColumnId("TRANSITION_ID"), "NUMBER", false),
            new("__pmt_MINED_TRANSITIONS", new ColumnId("WAITING_TIME"), "NUMBER", true)], new[] { 500L }, new[] { 900L });
        var step = new UnionEventsAndTransitionsWithModelOnlyMaterializationStepService(warehouse, new Provider(app));

        await step.Execute(new MaterializationContext(MaterializeMode.Full, new AppModelDto(), new MaterializationDetailsDto(), null!, "dbt"), default);

        // The transitions view lists exactly the two described transition columns, then MODEL_ONLY
        // set to false.
        Assert.Contains("CREATE OR ALTER VIEW \"__qm_iview_p_MINED_TRANSITIONS\" AS\nSELECT\n\"__pmt_MINED_TRANSITIONS\".\"TRANSITION_ID\",\n"
            + "\"__pmt_MINED_TRANSITIONS\".\"WAITING_TIME\",\nCAST(0 AS BIT) AS \"MODEL_ONLY\"\nFROM \"__pmt_MINED_TRANSITIONS\"", warehouse.Recorded.Sql);
    }
}
