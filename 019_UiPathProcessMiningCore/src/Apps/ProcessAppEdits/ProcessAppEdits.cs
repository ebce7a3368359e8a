/*
 * Records for edit traffic: a get response wraps edits that each carry a type, a JSON object
 * payload, timestamp, version and a nullable user.
 */
namespace UiPath.ProcessMining.Core.Apps.ProcessAppEdits;

public record ProcessAppEditsGetResponseEditsDto(string Type, Newtonsoft.Json.Linq.JObject Data, DateTime Timestamp, UiPath.ProcessMining.Core.Entities.EditVersion Version, UiPath.ProcessMining.Core.Entities.PrincipalId? UserId);

public record ProcessAppEditsGetResponseDto(IEnumerable<ProcessAppEditsGetResponseEditsDto> Edits, bool CouldHaveMore);

public record ProcessAppEditsPostRequestEditsDto(string Type, Newtonsoft.Json.Linq.JObject Data);
