/*
 * Runs as Temporal activities that start a transformation build, cancel it, and publish a build
 * status change for one app and tenant. Each activity opens a new telemetry context and sets the
 * tenant override to the given tenant. It then hands off to the transformation service or the
 * status notifier, passing the activity's cancellation token.
 */
using Temporalio.Activities;
using Temporalio.Workflows;
using UiPath.ProcessMining.Core.Activities.Records;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Interfaces;
using UiPath.ProcessMining.Core.Middleware;
using UiPath.ProcessMining.Core.Model.Transformation;
using UiPath.ProcessMining.DbtExecution;
using UiPath.ProcessMining.Services.AppTransformation;
using UiPath.Platform.Telemetry;


namespace UiPath.ProcessMining.Core.Activities;

public class TransformBuildActivities : ITransformBuildActivities
{
    private readonly ITenantOverride _tenantOverride;
    private readonly IAppTransformationService _appTransformationService;
    private readonly ITelemetryContextProvider _telemetryContextProvider;
    private readonly IBuildStatusChangesNotifier _buildStatusChangesNotifier;

    public TransformBuildActivities(
        ITenantOverride tenantOverride,
        ProcessMining.Services.AppTransformation.IAppTransformationService appTransformationService,
        ITelemetryContextProvider telemetryContextProvider, IBuildStatusChangesNotifier buildStatusChangesNotifier)
    {
        _tenantOverride = tenantOverride;
        _appTransformationService = appTransformationService;
        _telemetryContextProvider = telemetryContextProvider;
        _buildStatusChangesNotifier = buildStatusChangesNotifier;
    }

    [Activity]
    public async Task<StartBuildActivityIn> StartBuildActivity(AppId id, TenantId tenantId, BuildRequestDto body)
    {
        // The using declaration disposes this context when the method exits, whether the awaited
        // call completes or throws.
        using var context = _telemetryContextProvider.CreateNew();
        // The tenant override is set before the service call, so the call runs with this tenant
        // already in place.
        _tenantOverride.SetTenantId(tenantId);

        // ActivityExecutionContext.Current exists only while the Temporal worker runs this
        // activity, so calling the method directly outside a worker fails here.
        var dbtCommands = await _appTransformationService.BuildAsync(id, tenantId, body, true,
            ActivityExecutionContext.Current.CancellationToken);

        // The service result is returned unchanged as the activity's result.
        return dbtCommands;
    }

    [Activity]
    public async Task CancelBuildActivity(AppId id, TenantId tenantId)
    {
        using var context = _telemetryContextProvider.CreateNew();
        _tenantOverride.SetTenantId(tenantId);
        // Cancellation of this activity reaches the service call through the passed token.
        await _appTransformationService.CancelTransformationAsync(id, tenantId, ActivityExecutionContext.Current.CancellationToken);
    }

    [Activity]
    public async Task UpdateStatusActivity(BuildEvent message, TenantId tenantId)
    {
        using var context = _telemetryContextProvider.CreateNew();
        _tenantOverride.SetTenantId(tenantId);
        // The status message is passed to the notifier as received.
        await _buildStatusChangesNotifier.Notify(message, ActivityExecutionContext.Current.CancellationToken);
    }
}
