namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Return code of an ingestion workflow. Callers match these named codes first; other codes are
/// read by range (100–299 failed, 400–499 still transforming), so only the named ones are listed.
/// </summary>
public enum WorkflowStatus
{
    RunSucceeded,
    RunSucceededWithWarning,
    RunCancelled,
    CancelRunFailed
}
