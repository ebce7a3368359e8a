/*
 * Configures a query-model run in Prepare mode by passing MaterializeMode.Prepare and the
 * transform context to RunQmOptionsBase. It adds nothing of its own.
 */
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record RunPrepareOptions : RunQmOptionsBase
{
    public RunPrepareOptions(TransformDynamicDagContext context)
        : base(MaterializeMode.Prepare, context) { }
}
