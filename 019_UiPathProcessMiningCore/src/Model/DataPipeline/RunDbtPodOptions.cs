/*
 * Builds the options for a pod that runs dbt for one app stage from a transform dynamic DAG
 * context. The constructor passes the base record a pod spec from GetDbtPodRunOptionsRequest,
 * together with the stage, tenant, operation and organization ids from the app context. GetDbtArgs
 * builds the container arguments, and only Dev stages get the extra state and artifact URLs.
 * Credentials, the workflow log URL and the input schema reach the container through environment
 * variables, and the arguments name those variables.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// All state of this record is set through the base RunPodOptions constructor.
/// </summary>
public record RunDbtPodOptions : RunPodOptions
{
    public RunDbtPodOptions(TransformDynamicDagContext context)
        : base(GetDbtPodRunOptionsRequest(context), context.AppContext.StageId, context.AppContext.TenantId, context.AppContext.OperationId, context.AppContext.OrganizationId) { }

    /// <summary>
    /// Static because the constructor's base initializer calls it, and instance members cannot be
    /// used there. The image reference is built as repository:tag from the dbt image spec. A
    /// dev-like host environment is passed to the container as Adhoc instead of its own name.
    /// </summary>
    private static RunPodTaskParams GetDbtPodRunOptionsRequest(
        TransformDynamicDagContext context
    ) =>
        new(
            new RunPodTaskParamsPod(
                new RunPodTaskParamsPodMetadata(
                    Label: DataPipelineOptions.GetPodLabels(),
                    Name: "dbtV2-exec-pod",
                    Namespace: context.PodRunContext.WorkloadIdentityOptions.Namespace
                ),
                new(
                    new RunPodTaskParamsPodMetadataSpecContainer(
                        Args: GetDbtArgs(context),
                        Command: [],
                        Env:
                        [
                            new("DOTNET_ENVIRONMENT", context.PodRunContext.HostEnvironment.IsDevLike() ? "Adhoc" : context.PodRunContext.HostEnvironment.EnvironmentName),
                            new("TelemetrySettings__Enabled", "false"),
                            new("MessageQueue__Type", "None"),
                        ],
                        ExtraEnv:
                        [
                            new(ExtraEnvironmentKey.DataWarehouseCredentials, "CREDENTIALS"),
                            new(ExtraEnvironmentKey.WorkflowLogsUrl, "WORKFLOW_LOGS_URL"),
                            new(ExtraEnvironmentKey.InputSchema, "INPUT_SCHEMA"),
                        ],
                        Image: $"{context.PodRunContext.ImageOptions.DbtImageSpec.Repository}:{context.PodRunContext.ImageOptions.DbtImageSpec.Tag}",
                        Name: "dbt-exec-pod",
                        Resources: DataPipelineOptions.GetResources("384Mi", "1Gi", "400m"),
                        VolumeMounts:
                        [
                            new VolumeMountEntry(
                                VolumeName: "execdbt-secret",
                                MountPath: "/config/execdbt",
                                ReadOnly: true,
                                Secrets: ["airflow-execdbt-secret"],
                                ConfigMaps: [],
                                SecretsWithItems: []
                            ),
                        ]
                    ),
                    ServiceAccountName: "default",
                    ImagePullSecrets: []
                )
            ),
            FriendlyName: "dbt"
        );

    /// <summary>
    /// The three --*-variable arguments name the environment variables that ExtraEnv sets
    /// (CREDENTIALS, WORKFLOW_LOGS_URL, INPUT_SCHEMA), so renaming one side means renaming the
    /// other. A new GUID is drawn as the build id on every call. Non-Dev stages get nine arguments,
    /// and a Dev stage spreads in seven URL arguments for sixteen in all.
    /// </summary>
    private static IReadOnlyCollection<string> GetDbtArgs(
        TransformDynamicDagContext context
    ) =>
        [
            "singleapp",
            $"--app-id={context.AppContext.StageId}",
            $"--tenant-id={context.AppContext.TenantId}",
            $"--project-archive-url={context.DbtContext.ProjectArchiveUrl}",
            $"--input-schema-variable=INPUT_SCHEMA",
            $"--build-id={Guid.NewGuid()}",
            $"--project-name={context.DbtContext.ProjectName}",
            $"--credentials-variable=CREDENTIALS",
            $"--workflow-logs-url-variable=WORKFLOW_LOGS_URL",
            // dev only arguments
            ..context.AppContext.StageType == StageType.Dev
                ? [
                    $"--previous-dbt-state-url={context.DbtContext.PrevDtbStateUrl}",
                    $"--new-dbt-state-url={context.DbtContext.NewDbtStateUrl}",
                    $"--previous-run-results-url={context.DbtContext.PrevRunResultsUrl}",
                    $"--new-run-results-url={context.DbtContext.NewRunResultsUrl}",
                    $"--outdated-files-url={context.DbtContext.OutdatedFilesUrl}",
                    $"--invalidated-files-url={context.DbtContext.InvalidatedFilesUrl}",
                    $"--output-archive-url={context.DbtContext.OutputArchiveUrl}"
                  ]
                : new List<string>()
        ];
}
