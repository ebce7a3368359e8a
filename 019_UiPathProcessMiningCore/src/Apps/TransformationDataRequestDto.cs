/*
 * Request options for transformation data, currently a sort list. Sort specs reject unknown JSON
 * members, and Sort stays an empty list when omitted.
 */
namespace UiPath.ProcessMining.Core.Apps;

using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Queries;
using Newtonsoft.Json;

[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public record TransformationDataRequestSortSpec(ColumnId Column, SortDirection Direction);

public record TransformationDataRequestDto
{
    public IList<TransformationDataRequestSortSpec> Sort { get; init; } = new List<TransformationDataRequestSortSpec>();
}
