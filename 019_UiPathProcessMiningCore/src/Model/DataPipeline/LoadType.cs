/*
 * FullReload is 1 and Incremental is 2, so 0 names no member.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum LoadType
{
    FullReload = 1,
    Incremental = 2
}
