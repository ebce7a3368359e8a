/*
 * Builds the options for the process mining execution pod, for one process when a ProcessId is
 * given or with single-process tables when it is null. GetPmtTaskParameters builds the pod spec:
 * volume mounts from configuration and host type, the image from the PMT image spec, environment
 * variables from DataPipelineOptions, and arguments from GetPmtArguments. GetPmtArguments turns
 * the process's miner type, feature flags, table names and app context into name=value arguments
 * and drops null values. The base RunPodOptions constructor receives the spec plus the stage,
 * tenant, operation and organization ids.
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.BpmnModel;
using UiPath.ProcessMining.Core.Services.Deviations;
using UiPath.ProcessMining.Storage;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record RunPmtOptions : RunPodOptions
{
    public RunPmtOptions(TransformDynamicDagContext context, ProcessId? processId)
        : base(GetPmtTaskParameters(context, processId), context.AppContext.StageId, context.AppContext.TenantId, context.AppContext.OperationId, context.AppContext.OrganizationId) { }

    private static RunPodTaskParams GetPmtTaskParameters(
        TransformDynamicDagContext context,
        ProcessId? processId
    )
    {
        // Both settings fall back to an empty string when they are absent from configuration.
        var mappingDictJson = context.PodRunContext.Configuration.GetValue<string>("ExternalStorage:MappingDict") ?? string.Empty;
        var secretNameValue = context.PodRunContext.Configuration.GetValue<string>("ExternalStorage:SecretName") ?? string.Empty;

        // MappingDict is read as a JSON array of SecretKeyPath entries. Newtonsoft returns null
        // for an empty string, so a missing setting gives an empty list.
        var secretKeyPathList = JsonConvert.DeserializeObject<List<SecretKeyPath>>(mappingDictJson) ?? new List<SecretKeyPath>();
        // The key paths are keyed by the configured secret name. When no secret name is set, the
        // dictionary is empty and the key paths are dropped. Example: SecretName "s" with two
        // mapping entries gives { "s": [both entries] }.
        var secretList = !string.IsNullOrEmpty(secretNameValue) ? new Dictionary<string, IReadOnlyCollection<SecretKeyPath>> { { secretNameValue, secretKeyPathList } } : new Dictionary<string, IReadOnlyCollection<SecretKeyPath>>();

        // The execdbt secret mount, which both mount layouts below reuse.
        var volumeMounts = new List<VolumeMountEntry>
        {
            new VolumeMountEntry(
                VolumeName: "execdbt-secret",
                MountPath: "/config/execdbt",
                ReadOnly: true,
                Secrets: ["airflow-execdbt-secret"],
                ConfigMaps: [],
                SecretsWithItems: []
            ),
        };

        // On Automation Suite hosts the container gets the settings mount first and then the
        // execdbt mount. Elsewhere it gets only the execdbt mount. The settings mount path is
        // VolumeMountSettings:MountPath followed by MountPathSuffix. If the setting is missing,
        // null concatenates as empty and only the suffix is left.
        var mainContainerMount = context.PodRunContext.HostEnvironment.IsAutomationSuite()
            ? new List<VolumeMountEntry>
            {
                new VolumeMountEntry(
                    VolumeName: RunPodOptions.SecretsVolumeName,
                    MountPath: context.PodRunContext.Configuration.GetValue<string>("VolumeMountSettings:MountPath")
                        + RunPodOptions.MountPathSuffix,
                    ReadOnly: true,
                    Secrets: [
                        "process-mining-settings-secret-static",
                        "process-mining-settings-secret-userinputs"
                    ],
                    ConfigMaps: [
                        "service-fabric-telemetry-config",
                        "process-mining-settings-configmap-static",
                        "process-mining-settings-configmap-userinputs-hotreloadable",
                        "process-mining-settings-configmap-userinputs-requiringrestart"
                    ],
                    SecretsWithItems: [secretList]
                ),
                volumeMounts[0],
            }
            : [volumeMounts[0]];
        // The service account comes from the workload identity options rather than "default". The
        // Parameters__ names in ExtraEnv map to the Parameters: configuration keys inside the
        // container, because .NET configuration reads a double underscore as a section separator.
        return new(
            new RunPodTaskParamsPod(
                new RunPodTaskParamsPodMetadata(
                    Label: DataPipelineOptions.GetPodLabels(),
                    Name: "pmt-exec-pod",
                    Namespace: context.PodRunContext.WorkloadIdentityOptions.Namespace
                ),
                new(
                    new RunPodTaskParamsPodMetadataSpecContainer(
                        Args: GetPmtArguments(context, processId),
                        Command: [],
                        Env: DataPipelineOptions.GetEnvironmentVariables(context.PodRunContext),
                        ExtraEnv: [
                            new(ExtraEnvironmentKey.DataSinkSchema, "Parameters__DatabaseSchema"),
                            new(ExtraEnvironmentKey.WorkflowLogsUrl, "Parameters__WorkflowLogUrl"),
                        ],
                        Image: $"{context.PodRunContext.ImageOptions.PmtImageSpec.Repository}:{context.PodRunContext.ImageOptions.PmtImageSpec.Tag}",
                        Name: "pmt-exec-pod",
                        Resources: DataPipelineOptions.GetResources("384Mi", "1Gi", "400m"),
                        VolumeMounts: mainContainerMount
                    ),
                    ServiceAccountName: context.PodRunContext.WorkloadIdentityOptions.ServiceAccountName,
                    ImagePullSecrets: []
                )
            ),
            FriendlyName: "process mining"
        );
    }

    /// <summary>
    /// Collects the arguments in order as name=value strings and ends with the bare --dps-log-api
    /// flag.
    /// </summary>
    private static IReadOnlyCollection<string> GetPmtArguments(
        TransformDynamicDagContext context,
        ProcessId? processId
    )
    {
        var result = new List<string>();

        // Null values are skipped, so a missing location or id adds no argument at all rather than
        // an empty one. Booleans are formatted as True or False.
        void Add(string name, object? value)
        {
            if (value is not null)
            {
                result.Add($"{name}={value}");
            }
        }

        // A given process id selects per-process table names. A null id selects the single-process
        // table set.
        var processTables = processId is not null
            ? new MultiProcessTables(processId.Value)
            : (IProcessTables)new ProcessTables();
        var dataModel = context.TransformOptions.DataModel;

        var processDto = dataModel.GetProcessById(processId);
        var pmFeatures = context.PodRunContext.FeatureFlags;

        // The miner type decides which mining stages run and which model inputs are passed. Any
        // miner value not listed here throws BadProcessAppModelException.
        switch (processDto.Miner)
        {
            case MinerType.Hybrid:
                // This applies only when there is a process id and hybrid BPMN settings exist for
                // it. The BPMN XML location is passed when known. A stored process tree turns the
                // inductive miner off, and having no tree turns it on. Without a process id or a
                // settings entry, RunInductiveMiner is not passed at all.
                if (
                    processId is not null
                    && context.TransformOptions.HybridBpmnSettings.TryGetValue(
                        processId.Value,
                        out var bpmnSettings
                    )
                )
                {
                    // add bpmn location details
                    if (bpmnSettings.BpmnXmlLocation is not null)
                    {
                        Add(
                            "Parameters:RawBpmn:PartitionName",
                            bpmnSettings.BpmnXmlLocation.Partition
                        );
                        Add("Parameters:RawBpmn:BlobName", bpmnSettings.BpmnXmlLocation.Path);
                    }
                    if (bpmnSettings.ProcessTreeLocation is not null)
                    {
                        Add(
                            "Parameters:ProcessTree:PartitionName",
                            bpmnSettings.ProcessTreeLocation.Partition
                        );
                        Add(
                            "Parameters:ProcessTree:BlobName",
                            bpmnSettings.ProcessTreeLocation.Path
                        );
                        Add("Parameters:RunInductiveMiner", false);
                    }
                    else
                    {
                        Add("Parameters:RunInductiveMiner", true);
                    }
                }
                Add("Parameters:RunProcessAligner", true);
                Add("Parameters:RunDirectlyFollowsMiner", false);
                Add("Parameters:IncludeModelOnlyElementsInOutput", true);
                break;
            case MinerType.Inductive:
                Add("Parameters:RunInductiveMiner", true);
                Add("Parameters:RunProcessAligner", true);
                Add("Parameters:RunDirectlyFollowsMiner", false);
                Add("Parameters:IncludeModelOnlyElementsInOutput", true);
                break;
            // BPMN mining needs a process tree location. A null location stops the build with
            // NotSupportedException before any pod options exist.
            case MinerType.Bpmn:
                var model =
                    BpmnModelService.ProcessTreeBlobLocation(
                        context.AppContext.StageId,
                        processId,
                        context.AppContext.ProcessTreeId
                    )
                    ?? throw new NotSupportedException(
                        "BPMN miner type without process tree location"
                    );
                Add("Parameters:RunInductiveMiner", false);
                Add("Parameters:ProcessTree:PartitionName", model.Partition);
                Add("Parameters:ProcessTree:BlobName", model.Path);
                Add("Parameters:RunProcessAligner", true);
                Add("Parameters:RunDirectlyFollowsMiner", false);
                Add("Parameters:IncludeModelOnlyElementsInOutput", true);
                break;
            // The dbt and directly-follows miners run only the directly-follows miner, with no
            // inductive mining and no alignment.
            case MinerType.DbtMiner:
            case MinerType.DirectlyFollows:
                Add("Parameters:RunDirectlyFollowsMiner", true);
                Add("Parameters:RunInductiveMiner", false);
                Add("Parameters:RunProcessAligner", false);
                break;
            default:
                throw new BadProcessAppModelException(ErrorMessageKeys.JsonNotUnderstandable);
        }

        // The accepted deviations blob location is added only for miner types that support
        // accepted deviations.
        if (processDto.Miner.SupportsAcceptedDeviations())
        {
            var acceptedDeviationsBlobLocation = DeviationService.AcceptedDeviationsBlobLocation(
                context.AppContext.StageId,
                processId,
                context.AppContext.ProcessTreeId
            );
            Add("Parameters:AcceptedDeviations:PartitionName", acceptedDeviationsBlobLocation.Partition);
            Add("Parameters:AcceptedDeviations:BlobName", acceptedDeviationsBlobLocation.Path);
        }

        Add("Parameters:IngestionId", context.AppContext.IngestionId.ToString());
        Add("Parameters:AppId", context.AppContext.AppId);
        Add("Parameters:StageType", context.AppContext.StageType.ToString());

        // Table names come from the selected table set. Column names come from the fixed
        // PmtParameters values.
        Add(PmtParameters.EventLog.Table.Attribute, processTables.EventLogTableFqn);
        Add(
            PmtParameters.EventLog.Activity.Attribute,
            PmtParameters.EventLog.Activity.Value
        );
        Add(
            PmtParameters.EventLog.CaseId.Attribute,
            PmtParameters.EventLog.CaseId.Value
        );
        Add(
            PmtParameters.EventLog.Order.Attribute,
            PmtParameters.EventLog.Order.Value
        );
        Add(
            PmtParameters.EventLog.EventId.Attribute,
            PmtParameters.EventLog.EventId.Value
        );
        Add(
            PmtParameters.EventLog.Start.Attribute,
            PmtParameters.EventLog.Start.Value
        );
        Add(PmtParameters.EventLog.End.Attribute, PmtParameters.EventLog.End.Value);
        // DoAnomalyDetection is always passed as True or False. The resource column is added only
        // when it is True.
        Add("Parameters:DoAnomalyDetection", pmFeatures.AnomalyDetection);
        if (pmFeatures.AnomalyDetection)
        {
            Add(
                PmtParameters.EventLog.Resource.Attribute,
                PmtParameters.EventLog.Resource.Value
            );
        }
        Add("Parameters:RunInefficiencyDetection", pmFeatures.Inefficiencies);
        // The parent event id column is passed only when hierarchical activity support is on.
        if (pmFeatures.HierarchicalActivitySupport)
        {
            Add(
                PmtParameters.EventLog.ParentEventId.Attribute,
                PmtParameters.EventLog.ParentEventId.Value
            );
        }
        Add(PmtParameters.Cases.Table.Attribute, processTables.CasesTableFqn);
        Add(PmtParameters.Cases.CaseId.Attribute, PmtParameters.Cases.CaseId.Value);
        Add(
            PmtParameters.Cases.CaseIsCompleted.Attribute,
            PmtParameters.Cases.CaseIsCompleted.Value
        );
        Add("Parameters:Database", context.AppContext.DatabaseName);
        // The output prefix is the PMT prefix followed by the process id. A null id interpolates
        // as empty, which leaves just the prefix.
        Add(
            "Parameters:OutputPrefix",
            $"{QueryConstants.PmtPrefix}{processId}"
        );
        // The process id and display name are passed only for ProcessV2Dto processes.
        if (processDto is ProcessV2Dto)
        {
            Add("Parameters:ProcessId", processDto.Id);
            Add("Parameters:ProcessName", processDto.Display);
        }
        // Added directly instead of through Add because it is a flag with no value.
        result.Add("--dps-log-api");
        return result;
    }
}
