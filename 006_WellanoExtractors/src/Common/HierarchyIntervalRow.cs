namespace Wellano.Extractors.Common;

/// <summary>
/// A single interval row of a hierarchy, assigning a value range to a hierarchy node.
/// </summary>
/// <param name="NodeId">The identifier of the hierarchy node.</param>
/// <param name="From">The lower bound of the interval.</param>
/// <param name="To">The upper bound of the interval.</param>
public sealed record HierarchyIntervalRow(uint NodeId, string From, string To);
