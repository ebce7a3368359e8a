using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services;
using System.Data;
using Dapper;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>The model-only union step for a single process mined directly-follows.</summary>
public class QueryServicesModelOnlyUnionTests
{
    internal sealed class Provider(AppModel app) : IAppModelProviderService
    {
        public AppModel FromDto(AppModelDto dto, AppModelDetails details, bool internalPmtFieldsOptional = false) => app;
        public Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// Answers the description of the mined nodes table itself: SQL Server's transform of a
    /// description needs schema-qualified names, which internal tables never get.
    /// </summary>
    private sealed class Warehouse(params DescribeColumns.ColumnInfo[] nodes) : IQueryExecutor
    {
        public QueryServicesMaterializationStepTests.Warehouse Recorded { get; } = new();
        public Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken) =>
            query is DescribeColumns ? Task.FromResult((IEnumerable<T>)(object)nodes) : Recorded.QueryWarehouseAsync<T>(query, cancellationToken);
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
        var warehouse = new Warehouse(new DescribeColumns.ColumnInfo("__pmt_MINED_NODES", new ColumnId("NODE_ID"), "NUMBER", false));
        var step = new UnionEventsAndTransitionsWithModelOnlyMaterializationStepService(warehouse, new Provider(app));

        await step.Execute(new MaterializationContext(MaterializeMode.Full, new AppModelDto(), new MaterializationDetailsDto(), null!, "dbt"), default);

        var nodes = app.Tables["MINED_NODES"];
        Assert.True(nodes.PrimaryKey!.Exists);
        Assert.False(nodes.Fields[JoinProcessMinerUtils.GetTableModelFieldId("MINED_NODES", new ColumnId("ACTIVITY"))].Exists);
        Assert.Equal(4, warehouse.Recorded.Sql.Count);
        Assert.Equal("CREATE OR ALTER VIEW \"__qm_iview_p_MINED_EVENTS\" AS\nSELECT\n\"__pmt_MINED_EVENTS\".*,\nCAST(0 AS BIT) AS \"MODEL_ONLY\"\nFROM \"__pmt_MINED_EVENTS\"", warehouse.Recorded.Sql[0]);
        Assert.Equal("DROP TABLE IF EXISTS \"__qm_MINED_TRANSITIONS\";\nSELECT\n\"__qm_iview_p_MINED_TRANSITIONS\".*\nINTO \"__qm_MINED_TRANSITIONS\"\nFROM \"__qm_iview_p_MINED_TRANSITIONS\";\n"
            + "CREATE CLUSTERED COLUMNSTORE INDEX \"__cci:__qm_MINED_TRANSITIONS\" ON \"__qm_MINED_TRANSITIONS\"", warehouse.Recorded.Sql[3]);
    }
}
