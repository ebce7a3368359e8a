using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Contracts.Pmt.Tables.ProcessMetadata;

namespace UiPath.ProcessMining.Contracts.Pmt;

/// <summary>
/// A row of the process mining tool's metadata table: a JSON document and the kind it is.
/// </summary>
public record ProcessMetadata(MetadataType Type, string Data);

/// <summary>
/// The process model document the process mining tool stores in its metadata table; its content
/// is handed on as stored.
/// </summary>
public record ProcessModelDto
{
    [JsonExtensionData]
    public IDictionary<string, JToken> Content { get; init; } = new Dictionary<string, JToken>();
}

/// <summary>
/// The graph layout document the process mining tool stores in its metadata table; its content is
/// handed on as stored.
/// </summary>
public record GlobalLayoutDto
{
    [JsonExtensionData]
    public IDictionary<string, JToken> Content { get; init; } = new Dictionary<string, JToken>();
}
