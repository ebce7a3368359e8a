/*
 * Serializable search filter on one field; ToModel resolves the inherited Dimension to a field and
 * builds a SearchFilter from the pattern.
 */
using System;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

using FilterKind = UiPath.ProcessMining.Core.Filters.Util.FilterKind;

namespace UiPath.ProcessMining.Core.Filters;

[KnownType(Enum = FilterKind.SearchFilter)]
public record SearchFilterDto : SingleFieldFilterDto
{
    [Newtonsoft.Json.JsonProperty("Type")] // Needed to allow "Type" as a filter property
    private readonly object? _deprecated;

    public SearchFilterType FilterType { get; set; }

    public required string Pattern { get; init; } = string.Empty;
    public override FilterKind Kind => FilterKind.SearchFilter;
    public override SearchFilter ToModel(IAppObjectResolver resolver)
    => new(resolver.GetField(Dimension), Pattern, Invert, FilterType);
}
