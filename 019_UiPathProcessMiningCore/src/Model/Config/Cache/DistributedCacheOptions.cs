/*
 * Holds the configuration section name "DistributedCache" as a compile-time constant.
 */
namespace UiPath.ProcessMining.Core.Model.Config.Cache;

public static class DistributedCacheOptions
{
    public const string SectionName = "DistributedCache";
}
