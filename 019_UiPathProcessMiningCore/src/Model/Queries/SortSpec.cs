using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Describes a particular sortation rule using a named field and an optional prefix to match.
/// </summary>
/// <param name="Field">
/// The involved <see cref="Table">content's</see> <see cref="FieldId">identifier</see>.
/// </param>
/// <param name="Direction">
/// Whether to sort from least to greatest, or reverse.
/// </param>
/// <param name="MatchPrefix">
/// An optional prefix to search for in the <paramref name="Field"/>'s value.
/// If a record with that exact prefix exists, that row will be put first (and be the only row).
/// If this value is <c>null</c>, the row will still be sorted according to <paramref name="Field"/> and <paramref name="Direction"/>.
/// </param>
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public record SortSpec(
    [property: JsonProperty(Required = Required.Always)]
    FieldId Field,
    [property: JsonProperty(Required = Required.Always)]
    SortDirection Direction,
    string? MatchPrefix = null
);
