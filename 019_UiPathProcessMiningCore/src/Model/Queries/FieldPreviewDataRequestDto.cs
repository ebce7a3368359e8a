/*
 * Request body for previewing one field of a named table; unknown JSON properties are ignored.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

[JsonObject(MissingMemberHandling = MissingMemberHandling.Ignore)]
public class FieldPreviewDataRequestDto : DataRequestDtoBase
{
    public required string Table { get; init; }
    public required FieldDto Field { get; init; }
}
