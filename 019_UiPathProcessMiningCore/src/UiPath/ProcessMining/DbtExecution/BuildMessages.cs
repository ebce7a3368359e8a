namespace UiPath.ProcessMining.DbtExecution;

/// <summary>
/// A request to run a dbt build, as handed to the dbt worker.
/// </summary>
public sealed record BuildRequestMessage;

/// <summary>
/// A change of a build's status, as published by the dbt worker.
/// </summary>
public sealed record BuildEvent;
