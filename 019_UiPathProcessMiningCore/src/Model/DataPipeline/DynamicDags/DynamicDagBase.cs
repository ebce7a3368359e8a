/*
 * Turns a subclass's flow into the two payloads sent to the pipeline service, reading both from
 * the shared context. The create request carries the tenant, DAG name, stage and task configs. The
 * run parameters carry the per-task params and the callback settings.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public abstract class DynamicDagBase : IDynamicDagCall
{
    private readonly DynamicDagContext _context;

    protected abstract string Name { get; }

    protected DynamicDagBase(DynamicDagContext context)
    {
        _context = context;
    }

    protected abstract Flow GetFlow();

    public PipelineCreateRequest GetCreateRequest() =>
        new(
            _context.AppContext.TenantId,
            new PipelineConfig(
                Name,
                string.Empty,
                _context.AppContext.StageId.ToString(),
                GetFlow().AsTaskConfigs().ToArray()
            )
        );

    public RunParams GetRunParams() =>
        new(
            _context.AppContext.StageId,
            _context.AppContext.InputDatasetId != DatasetId.Empty ? _context.AppContext.InputDatasetId : null,
            null,
            false,
            GetFlow().AsTaskParams(),
            _context.CallbackBaseUrl,
            _context.StatusCallbackUrl,
            _context.DataPlatformKind
        );
}
