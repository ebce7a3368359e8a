/*
 * Carries the ids, callback base URL and API version for one scheduled pipeline run; the
 * extraction DAG builds its run parameters and its task from it.
 */
using UiPath.ProcessMining.Core.Entities;
using ApiVersion = Microsoft.AspNetCore.Mvc.ApiVersion;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public record ScheduledPipelineContext(
    OrganizationId OrganizationId,
    PipelineOperationId OperationId,
    TenantId TenantId,
    AppId AppId,
    StageId StageId,
    Uri CallbackBaseUrl,
    ApiVersion ApiVersion,
    ScheduledPipelineId ScheduledPipelineId
);
