using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Represents a request to retrieve the top N distinct values of a field (by frequency),
/// optionally ordered by a metric.
/// </summary>
/// <param name="Field">The field to retrieve top values for (e.g. activity name, resource).</param>
/// <param name="MaxCount">The maximum number of top entries to return.</param>
/// <param name="OrderByMetric">Optional metric name to order by (e.g., duration, cost).</param>
public record StacksSpec(IField Field, int MaxCount, string? OrderByMetric)
{
    /// <summary>
    /// Creates a <see cref="StacksSpec"/> from a DTO and a field lookup function.
    /// </summary>
    /// <param name="dto">The DTO containing the request parameters.</param>
    /// <param name="lookup">A function to resolve field identifiers to <see cref="IField"/> instances.</param>
    /// <returns>A fully hydrated <see cref="StacksSpec"/>.</returns>
    public static StacksSpec FromDto(StacksDto dto, GetFieldFunc lookup)
    {
        // Whatever the lookup does for an unknown identifier applies here unchanged, because its
        // result is passed on without a check.
        var field = lookup(dto.Field);
        // MaxCount and OrderByMetric are copied as given, so zero, negative or null values pass
        // through to the spec.
        return new StacksSpec(field, dto.MaxCount, dto.OrderByMetric);
    }
}
