namespace UiPath.ProcessMining.Core.Common;

/// <summary>
/// The dbt command an execution runs; its lower-cased name is the command word.
/// </summary>
public enum DbtExecutionMode
{
    Run,
    Build
}
