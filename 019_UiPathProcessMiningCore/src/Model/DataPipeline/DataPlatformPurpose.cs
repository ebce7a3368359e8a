/*
 * Purpose of a data platform; None is 0, the value when unset.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum DataPlatformPurpose
{
    None,
    RawData,
    TransformedData
}
