namespace UiPath.ProcessMining.Core.Filters.Util;

/// <summary>Names the filter kind a filter DTO is read for.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class KnownTypeAttribute : Attribute
{
    public FilterKind Enum { get; set; }
}
