/*
 * StartBuildActivity yields the StartBuildActivityIn record that
 * IDbtActivities.StartDbtBuildActivity consumes; builds are keyed by app and tenant, and status
 * updates arrive as BuildEvent messages.
 */
using UiPath.ProcessMining.Core.Activities.Records;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Transformation;
using UiPath.ProcessMining.DbtExecution;

namespace UiPath.ProcessMining.Core.Activities;

/// <summary>
/// Temporal activities of a transformation build.
/// </summary>
public interface ITransformBuildActivities
{
    Task<StartBuildActivityIn> StartBuildActivity(AppId id, TenantId tenantId, BuildRequestDto body);

    Task CancelBuildActivity(AppId id, TenantId tenantId);

    Task UpdateStatusActivity(BuildEvent message, TenantId tenantId);
}
