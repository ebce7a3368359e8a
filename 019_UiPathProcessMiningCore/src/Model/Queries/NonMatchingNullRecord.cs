/*
 * Hide is 0 and Show is 1, so Hide is the default.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public enum NonMatchingNullRecord
{
    Hide,
    Show
}
