/*
 * Adds an Edge of From/To strings to process filter DTOs, and the JSON must supply it as a
 * non-null value.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Filters;

public abstract record EdgeFilterDto : ProcessFilterDto
{
    [JsonProperty(Required = Required.Always)]
    public Edge? Edge { get; init; }
}

public record Edge(string From, string To);
