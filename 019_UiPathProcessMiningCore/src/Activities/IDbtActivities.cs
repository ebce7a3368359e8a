namespace UiPath.ProcessMining.Core.Activities;

/// <summary>
/// Temporal activities of the dbt worker.
/// </summary>
public interface IDbtActivities
{
    Task StartDbtBuildActivity(Records.StartBuildActivityIn record);
}

/// <summary>
/// Runs the dbt build that a build request describes.
/// </summary>
public interface IDbtStarter
{
    Task Handle(UiPath.ProcessMining.DbtExecution.BuildRequestMessage message, CancellationToken cancellationToken);
}
