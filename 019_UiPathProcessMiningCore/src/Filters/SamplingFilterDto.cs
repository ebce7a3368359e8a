/*
 * Serializable description of a sampling filter that ToModel turns into a SamplingFilter by
 * resolving its table name.
 */
using System;

using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

[KnownType(Enum = FilterKind.Sampling)]
public record SamplingFilterDto : FilterDto
{
    public required string Table { get; init; } = string.Empty;

    public required float Percentage { get; init; }

    public required int Seed { get; init; }
    public override FilterKind Kind => FilterKind.Sampling;
    /// <summary>
    /// Percentage, Seed and the inherited Invert flag pass through unchanged.
    /// </summary>
    public override SamplingFilter ToModel(IAppObjectResolver resolver)
    => new(resolver.GetTable(Table), Percentage, Seed, Invert);
}
