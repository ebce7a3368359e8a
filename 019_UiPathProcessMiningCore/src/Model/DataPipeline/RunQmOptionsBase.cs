/*
 * Builds the pod task parameters for a Qm run from a materialize mode and a transform context. One
 * static method assembles the volume mounts, environment variables, command arguments, image and
 * resources. Whether the host is Automation Suite decides which secrets and config maps are
 * mounted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;
using Yaml = UiPath.ProcessMining.Core.Model.DataPipeline.RunPodTaskParams;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public abstract partial record RunQmOptionsBase
    : RunPodOptions
{
    private static RunPodTaskParams GetQmTaskParameters(MaterializeMode mode, TransformDynamicDagContext context)
    {
        // The secrets mount is added only on Automation Suite hosts. Its path is the configured
        // VolumeMountSettings:MountPath followed by MountPathSuffix, so a missing setting leaves
        // just the suffix.
        var volumeMounts = new List<VolumeMountEntry>();
        if (context.PodRunContext.HostEnvironment.IsAutomationSuite())
            volumeMounts.Add(new VolumeMountEntry(SecretsVolumeName,
                context.PodRunContext.Configuration.GetValue<string>("VolumeMountSettings:MountPath") + MountPathSuffix,
                false,
                new[] { "process-mining-qm-settings-secret" },
                new[] { "service-fabric-telemetry-config" },
                Array.Empty<IDictionary<string, IReadOnlyCollection<SecretKeyPath>>>()));

        // The feature-flag volume at /ff/process-mining is appended on every host. It lists the
        // feature-flags config map only outside Automation Suite; on Automation Suite that list is
        // empty.
        volumeMounts = volumeMounts.Concat(new[] { new VolumeMountEntry(
            "feature-flags-process-mining",
            "/ff/process-mining",
            true,
            Array.Empty<string>(),
            context.PodRunContext.HostEnvironment.IsAutomationSuite() ? Array.Empty<string>() : new[] { "feature-flags-process-mining-configmap" },
            Array.Empty<IDictionary<string, IReadOnlyCollection<SecretKeyPath>>>()) }).ToList();


        // Copies the shared pipeline environment into a new list before adding the config-map
        // mount path, which repeats the feature-flag mount path above.
        var envNodeFfmpeg = DataPipelineOptions.GetEnvironmentVariables(context.PodRunContext).ToList();
        envNodeFfmpeg.Add(new EnvironmentEntry("ConfigMapProviderOptions__MountPath", "/ff/process-mining"));

        // The command starts with the mode's command string, then passes the stage id as --app and
        // the dbt output schema name. --schema-env-var names OUTPUT_SCHEMA, the same variable the
        // extra entry binds to DataSinkSchema. The pod and its container are both named
        // "<command>-exec-pod", and the task takes the mode's friendly name.
        return new RunPodTaskParams(
            new RunPodTaskParamsPod(
                new RunPodTaskParamsPodMetadata(DataPipelineOptions.GetPodLabels(),
                    $"{mode.ToCommandString()}-exec-pod", context.PodRunContext.WorkloadIdentityOptions.Namespace),
                new RunPodTaskParamsPodMetadataSpec(
                    new RunPodTaskParamsPodMetadataSpecContainer([
                            mode.ToCommandString(), "--app",
                            context.AppContext.StageId.ToString(), "--dps-log-api",
                            "--schema-env-var", "OUTPUT_SCHEMA", "--dbt-schema", context.DbtContext.OutputSchemaName
                        ], [], envNodeFfmpeg,
                        new[]
                        {
                            new ExtraEnvironmentEntry(ExtraEnvironmentKey.DataSinkSchema, "OUTPUT_SCHEMA")
                        },
                        $"{context.PodRunContext.ImageOptions.QmImageSpec.Repository}:{context.PodRunContext.ImageOptions.QmImageSpec.Tag}",
                        $"{mode.ToCommandString()}-exec-pod", DataPipelineOptions.GetResources("384Mi", "384Mi", "400m"),
                        volumeMounts)
                    { },
                    context.PodRunContext.WorkloadIdentityOptions.ServiceAccountName, [])),
            mode.ToFriendlyName());
    }
}
