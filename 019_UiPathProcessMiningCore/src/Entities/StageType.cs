/*
 * Two stage kinds, Dev as 0 and Published as 1, numbered by declaration order.
 */
namespace UiPath.ProcessMining.Core.Entities;

public enum StageType
{
    Dev,
    Published
}
