/*
 * Flags where All = 3 equals Internal | External, that is 1 | 2.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

[Flags]
public enum UsageOptions
{
    Internal = 1,
    External = 2,
    All = 3
}
