/*
 * Serializable filter that applies a nested list of filters to one named table; JSON must supply
 * both Table and Filters.
 */
using System.Collections.Generic;
using System.Linq;

using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

[KnownType(Enum = FilterKind.TableWith)]
public record TableWithFilterDto : FilterDto
{
    [Newtonsoft.Json.JsonRequired]
    public string Table { get; init; } = string.Empty;

    [Newtonsoft.Json.JsonRequired]
    public IList<FilterDto> Filters { get; init; } = new List<FilterDto>();
    public override FilterKind Kind => FilterKind.TableWith;
    /// <summary>
    /// Converts every nested filter with the same resolver, so TableWith filters can nest
    /// recursively.
    /// </summary>
    public override TableWithFilter ToModel(IAppObjectResolver resolver)
    => new(resolver.GetTable(Table), Filters.Select(f => f.ToModel(resolver)).ToList(), Invert);
}
