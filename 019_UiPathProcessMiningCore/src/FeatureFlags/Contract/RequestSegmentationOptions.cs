namespace UiPath.ProcessMining.Core.FeatureFlags.Contract;

/// <summary>
/// Options for splitting requests into segments.
/// </summary>
public class RequestSegmentationOptions
{
}
