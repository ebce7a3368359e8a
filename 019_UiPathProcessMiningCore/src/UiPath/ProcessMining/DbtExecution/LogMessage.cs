namespace UiPath.ProcessMining.DbtExecution;

/// <summary>
/// One line of a dbt build's log, as published by the dbt worker.
/// </summary>
public sealed record LogMessage;
