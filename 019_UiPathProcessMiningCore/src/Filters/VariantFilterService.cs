/*
 * Maps variant filter DTOs to their models by resolving the process by id and copying the invert
 * flag and the Start/End rank bounds.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Represents a Dto of <see cref="NodeVariantFilter"/>.
/// </summary>
public record NodeVariantFilterDto : VariantFilterDto
{
    public override FilterKind Kind => FilterKind.NodeVariantFilter;
    /// <summary>
    /// Start and End set the rank range directly, so a DTO with Start 0 and End 5 keeps the five
    /// most frequent variants.
    /// </summary>
    public override NodeVariantFilter ToModel(IAppObjectResolver resolver) =>
        new(resolver.GetProcess(ProcessId), Invert)
        {
            Start = Start,
            End = End,
        };
}

/// <summary>
/// Represents a Dto of <see cref="EdgeVariantFilter"/>.
/// </summary>
public record EdgeVariantFilterDto : VariantFilterDto
{
    public override FilterKind Kind => FilterKind.EdgeVariantFilter;
    public override EdgeVariantFilter ToModel(IAppObjectResolver resolver) =>
        new(resolver.GetProcess(ProcessId), Invert)
        {
            Start = Start,
            End = End,
        };
}
