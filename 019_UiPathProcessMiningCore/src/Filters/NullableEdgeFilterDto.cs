using System.Collections.Generic;


namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Represents a filter that allows for filtering on a null edge.
/// </summary>
public abstract record NullableEdgeFilterDto : ProcessFilterDto
{
    /// <summary>
    /// The edge that the filter should be parsed from.
    /// </summary>
    public NullableEdge Edge { get; init; }

    /// <summary>
    /// The values that are allowed for the edge. 
    /// </summary>
    public List<NullableEdge> Values { get; init; } = new();

    /// <summary>
    /// The values (inverted) that are allowed for the edge. 
    /// </summary>
    public List<NullableEdge> InvertedValues { get; init; } = new();
}
