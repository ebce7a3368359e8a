/*
 * Runs as a Temporal activity that forwards a build request message to the dbt starter,
 * cancellable through the activity's token.
 */
using Temporalio.Activities;

using UiPath.Platform.Telemetry;

namespace UiPath.ProcessMining.Core.Activities;

public class DbtActivities(
      IDbtStarter dbtStarter,
      ITelemetryContextProvider telemetryContextProvider
) : IDbtActivities
{
    [Activity]
    public async Task StartDbtBuildActivity(Records.StartBuildActivityIn record)
    {
        var token = ActivityExecutionContext.Current.CancellationToken;
        // Disposed only at method end, so it spans the whole awaited Handle call.
        using var context = telemetryContextProvider.CreateNew(false);
        await dbtStarter.Handle(record.BuildRequestMessage, token);
    }
}
