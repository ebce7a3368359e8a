/*
 * Builds pipeline DAGs for one stage and one process tree, and checks their tasks and pod
 * arguments. A transform DAG runs init, dbtv2 and pre. It then runs one pmt task per process, each
 * waiting only for pre, and finally qm once every pmt task is done. An ingest DAG adds load tasks
 * that depend on the scan flag, the requested load and the datasource ids.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting.Internal;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Config;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Tests;

public class DataPipelineDagTests
{
    private static readonly StageId Stage = StageId.New();
    private static readonly ProcessTreeId Tree = ProcessTreeId.New();

    private static TransformDynamicDag Dag(params MinerType[] miners) => new(Context(miners));

    private static TransformDynamicDagContext Context(params MinerType[] miners)
    {
        // One V2 process on Cases is made per miner, with ids p0, p1 and so on in the given order.
        var processes = miners.Select((m, i) => (IProcessDto)new ProcessV2Dto(new ProcessId($"p{i}"), $"P{i}", m,
            new ProcessV2ObjectDto("Cases", new ColumnId("Id")), [])).ToList();
        var app = new IngestionContext(TenantId.New(), Stage, AppId.New(), StageType.Dev, Tree, IngestionId.New(),
            new DatasetId(7), "db", new PipelineOperationId("op"), OrganizationId.New());
        // The registry, repository and tag combine into the qm image reg/qm:1.
        var pod = new PodRunContext(new ImageOptions { Registry = "reg", QmRepository = "qm", QmTag = "1" }, new WorkloadIdentityOptions(),
            new ConfigurationBuilder().Build(), new HostingEnvironment { EnvironmentName = "Production" }, new FeatureFlagsContext(false, false, false));
        // The archive URL out and the dbt schema dbt_out reappear as arguments of dbtv2 and qm.
        var dbt = new DbtContext("p", null, "n", null, "r", "o", "i", "out", "proj", "dbt_out", false);
        return new TransformDynamicDagContext(app, new Uri("http://cb"), new Uri("http://st"), null,
            new TransformOptions(new Uri("http://proj"), "proj", "1", null!, new DataModelDto([], processes), []), pod, dbt);
    }

    /// <summary>
    /// Reads a task's container arguments; the task must be a RunPodOptions, and the qm task is one
    /// too.
    /// </summary>
    private static IReadOnlyCollection<string> Args(IPipelineTaskParams task) => ((RunPodOptions)task).TaskParameters.Pod.Spec.Container.Args;

    [Fact]
    public void Transform_dag_runs_dbt_prepare_a_pmt_task_per_process_then_qm()
    {
        var dag = Dag(MinerType.Bpmn, MinerType.DirectlyFollows);
        var tasks = dag.GetCreateRequest().PipelineConfig.TasksConfig.ToDictionary(t => t.Name);
        Assert.Equal(["init", "dbtv2", "pre", "pmt0", "pmt1", "qm"], tasks.Keys);
        // pmt1 depends only on pre and not on pmt0, so the per-process tasks can run in parallel.
        Assert.Equal(["pre"], tasks["pmt1"].DependentTasks);
        Assert.Equal(["pmt0", "pmt1"], tasks["qm"].DependentTasks.Order());

        var run = dag.GetRunParams().PipelineParams;
        // The tree blob name joins the stage id, the process id and the tree id.
        Assert.Contains($"Parameters:ProcessTree:BlobName={Stage}/process-tree-p0-{Tree}.json", Args(run["pmt0"]));
        // The DirectlyFollows process p1 gets the miner switch, and the log flag ends its argument
        // list.
        Assert.Contains("Parameters:RunDirectlyFollowsMiner=True", Args(run["pmt1"]));
        Assert.Equal("--dps-log-api", Args(run["pmt1"]).Last());
        Assert.Contains("--output-archive-url=out", Args(run["dbtv2"]));
        // qm receives the stage id as its app and takes the dbt schema from the context.
        Assert.Equal(["materialize", "--app", Stage.ToString(), "--dps-log-api", "--schema-env-var", "OUTPUT_SCHEMA", "--dbt-schema", "dbt_out"], Args(run["qm"]));
        Assert.Equal("reg/qm:1", ((RunQmOptions)run["qm"]).TaskParameters.Pod.Spec.Container.Image);

        // A Legacy miner is refused with BadProcessAppModelException.
        Assert.Throws<BadProcessAppModelException>(() => Dag(MinerType.Legacy).GetRunParams());
    }

    [Fact]
    public void Ingest_dag_loads_files_and_queried_datasources_as_requested()
    {
        // Lists each load task as its name, its load override and its datasource count; the count
        // is empty when no datasource list is set.
        string[] Loads(bool scan, RequestedLoad load, DatasourceId[]? ids)
        {
            var c = Context(MinerType.Inductive);
            var ingest = new IngestDynamicDagContext(c.AppContext, c.CallbackBaseUrl, c.StatusCallbackUrl, null,
                new IngestParams("key", null!, "csv", null!, [], load, scan, ids!), c.TransformOptions, c.PodRunContext, c.DbtContext);
            return new IngestDynamicDag(ingest).GetRunParams().PipelineParams.Where(p => p.Key.StartsWith("load"))
                .Select(p => $"{p.Key}:{((LoadOptions)p.Value).LoadOverride}:{((LoadOptions)p.Value).DatasourcesToBeLoaded?.Count()}").ToArray();
        }

        // Without a scan, only one automatic load runs, even though both loads and a datasource
        // were requested.
        Assert.Equal(["load:Automatic:"], Loads(false, RequestedLoad.Both, [new DatasourceId(1)]));
        // With a scan, the file load rebuilds and a separate query load reloads the one
        // datasource.
        Assert.Equal(["load:Rebuild:", "load_query:Reload:1"], Loads(true, RequestedLoad.Both, [new DatasourceId(1)]));
        // A scan that asks only for query loads and gives no ids yields no load task at all.
        Assert.Empty(Loads(true, RequestedLoad.Query, null));
    }
}
