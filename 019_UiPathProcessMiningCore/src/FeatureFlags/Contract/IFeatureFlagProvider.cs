/*
 * Reads a flag by key as T; GetObject requires a T with a parameterless constructor.
 */
namespace UiPath.ProcessMining.Core.FeatureFlags.Contract;

public interface IFeatureFlagProvider
{
    T Get<T>(string key);
    T GetObject<T>(string key)
        where T : new();
}
