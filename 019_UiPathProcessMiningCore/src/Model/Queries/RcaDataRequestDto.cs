/*
 * Describes an Rca data request that adds an argument field, grouping fields and a selected-set
 * filter to the base request.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Json.NET throws on incoming JSON members this class does not declare.
/// </summary>
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public class RcaDataRequestDto : DataRequestDtoBase
{
    public FieldId Argument { get; init; } = FieldId.Empty;

    public IList<FieldId> GroupBy { get; init; } = new List<FieldId>();
    public FilterSpecDto SelectedSet { get; init; } = new FilterSpecDto();
}
