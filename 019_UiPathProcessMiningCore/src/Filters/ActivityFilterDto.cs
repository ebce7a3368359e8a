/*
 * Serializable activity filter whose ToModel resolves the Table and Dimension names into model
 * objects through the resolver and hands both value lists and the invert flag to ActivityFilter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public record ActivityFilterDto : SingleFieldFilterDto
{
    public override FilterKind Kind => FilterKind.ActivityFilter;
    /// <summary>
    /// Newtonsoft deserialization fails when the JSON has no Table property, so the empty default
    /// only applies to instances created in code.
    /// </summary>
    [JsonRequired]
    public string Table { get; init; } = string.Empty;
    public List<int> Values { get; init; } = new List<int>();
    public List<int> InvertedValues { get; init; } = new List<int>();

    public override ActivityFilter ToModel(IAppObjectResolver resolver)
        => new ActivityFilter(
            resolver.GetTable(Table),
            resolver.GetField(Dimension),
            Values,
            InvertedValues,
            Invert);
}
