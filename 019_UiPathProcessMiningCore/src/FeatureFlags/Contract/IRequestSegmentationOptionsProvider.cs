/*
 * Supplies the current RequestSegmentationOptions through one parameterless Get call.
 */
namespace UiPath.ProcessMining.Core.FeatureFlags.Contract;

public interface IRequestSegmentationOptionsProvider
{
    RequestSegmentationOptions Get();
}
