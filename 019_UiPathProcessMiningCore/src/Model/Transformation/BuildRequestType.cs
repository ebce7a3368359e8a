/*
 * Kinds of build request, serialized by member name as "RunQueries" or "RunModel".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Transformation;

[JsonConverter(typeof(StringEnumConverter))]
public enum BuildRequestType
{
    RunQueries,
    RunModel
}
