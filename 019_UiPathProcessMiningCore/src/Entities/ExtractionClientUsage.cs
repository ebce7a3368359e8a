namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// The usage data last reported by an extractor client, and whether it was uploaded.
/// </summary>
public class ExtractionClientUsage
{
    public ExtractorId ExtractorId { get; set; }
    public string UsageData { get; set; } = null!;
    public string Version { get; set; } = null!;
    public string LicenseSerial { get; set; } = null!;
    public string Product { get; set; } = null!;
    public ExtractionClientUsageStatus Status { get; set; }
    public DateTime UpdatedAt { get; set; }
}
