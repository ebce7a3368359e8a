/*
 * Adds an abstract ValuesType to single-field filters, written to JSON as the enum's name, not its
 * number.
 */
using Newtonsoft.Json;

using UiPath.ProcessMining.Core.Filters.Util;

namespace UiPath.ProcessMining.Core.Filters;

public abstract record TypedSingleFieldFilterDto : SingleFieldFilterDto
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public abstract ValuesType Type { get; }
}
