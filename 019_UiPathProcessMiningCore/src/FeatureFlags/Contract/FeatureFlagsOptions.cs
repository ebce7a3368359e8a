namespace UiPath.ProcessMining.Core.FeatureFlags.Contract;

/// <summary>
/// The feature flag values, possibly nested; each leaf is one flag keyed by its path.
/// </summary>
public class FeatureFlagsOptions
{
    public Dictionary<string, object> Features { get; set; } = new();
}
