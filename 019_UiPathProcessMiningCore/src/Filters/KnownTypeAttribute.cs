using UiPath.ProcessMining.Core.Filters.Util;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>Names the filter kind a filter DTO is read for.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class KnownTypeAttribute : Attribute
{
    public FilterKind Enum { get; set; }
}
