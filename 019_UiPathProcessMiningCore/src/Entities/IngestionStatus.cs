namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Stored as int; the Ingestions table's computed IsSuccessful column reads 2 as Success.
/// </summary>
public enum IngestionStatus
{
    TransformingData = 0,
    Failed = 1,
    Success = 2,
    SuccessWithWarnings = 3
}
