/*
 * Match modes for search filters; Default is 0, the value of an unset field.
 */
namespace UiPath.ProcessMining.Core.Filters;

public enum SearchFilterType
{
    Default,
    StartsWith,
    EndsWith
}
