/*
 * Record holding a field id, an integer count and an ordering metric name, read from JSON where
 * all three must be present.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries
{
    /// <summary>
    /// Unknown JSON members also fail deserialization.
    /// </summary>
    [JsonObject( MissingMemberHandling = MissingMemberHandling.Error )]
    public record StacksDto( [property: JsonProperty( Required = Required.Always )] FieldId Field,
                             [property: JsonProperty( Required = Required.Always )] int MaxCount,
                             [property: JsonProperty( Required = Required.Always )] string OrderByMetric );
}
