/*
 * Options bound from the "TelemetrySettings" section that switch the context's telemetry
 * interceptors on and give their duration thresholds.
 */
namespace UiPath.ProcessMining.Core.Entities;

public record TelemetrySettings
{
    public const string SectionName = "TelemetrySettings";
    public bool Enabled { get; init; }
    public int TransactionDurationThreshold { get; init; } = 500;
    public int ConnectionDurationThreshold { get; init; } = 300;
    /// <summary>
    /// Unlike the init-only properties, this one has a setter and can change after binding.
    /// </summary>
    public string OperationId { get; set; } = string.Empty;
}
