/*
 * JSON shape of a binning request: "Dimension" fills Field, "Bins" fills the raw split points, and
 * unknown members fail deserialization.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public record BinningSpecDto([JsonProperty("Dimension")] FieldId Field,
    [JsonProperty("Bins")] IReadOnlyCollection<IComparable> SplitPoints, ExtraBins? ExtraBins);
