namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Outcome of consuming licence units for an ingestion or a tenant; stored as int, 0 by default.
/// </summary>
public enum LicenseConsumptionStatus
{
    NotApplicable
}

/// <summary>
/// Why a licence consumption failed; stored as int, 0 by default.
/// </summary>
public enum LicenseConsumptionFailureReason
{
    NotApplicable
}
