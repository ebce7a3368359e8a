namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// When a background job last scanned, keyed by the job's identifier.
/// </summary>
public class BackgroundJob
{
    public string BackgroundJobIdentifier { get; set; } = null!;
    public DateTime ScanTimestamp { get; set; }
}
