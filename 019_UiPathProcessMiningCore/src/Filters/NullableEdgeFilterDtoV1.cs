using System.Linq;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Represents a filter that allows for filtering on a null edge.
/// </summary>
public abstract record NullableEdgeFilterDtoV1 : NullableEdgeFilterDto
{
    /// <summary>
    /// The target dimension of the edge that the filter originates from.
    /// </summary>
    public string Dimension { get; init; }
}
