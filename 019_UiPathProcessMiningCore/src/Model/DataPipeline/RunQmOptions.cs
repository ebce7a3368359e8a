/*
 * Fixes the mode of a Qm run to materialize by passing MaterializeMode.Materialize and the
 * transform dynamic-DAG context to RunQmOptionsBase.
 */
using Microsoft.Extensions.Configuration;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;
using Yaml = UiPath.ProcessMining.Core.Model.DataPipeline.RunPodTaskParams;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record RunQmOptions : RunQmOptionsBase
{
    public RunQmOptions(TransformDynamicDagContext context) : base(MaterializeMode.Materialize, context)
    {
    }
}
