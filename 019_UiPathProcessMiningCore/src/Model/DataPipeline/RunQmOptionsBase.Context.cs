using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// The constructor half of RunQmOptionsBase: the pod spec of the mode, for the app of the context.
/// </summary>
public abstract partial record RunQmOptionsBase
{
    protected RunQmOptionsBase(MaterializeMode mode, TransformDynamicDagContext context)
        : base(GetQmTaskParameters(mode, context), context.AppContext.StageId, context.AppContext.TenantId, context.AppContext.OperationId, context.AppContext.OrganizationId) { }
}
