/*
 * Sort order that Newtonsoft's StringEnumConverter writes as "asc" or "desc" through the
 * EnumMember values.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Queries;

[JsonConverter(typeof(StringEnumConverter))]
public enum SortDirection
{
    [EnumMember(Value = "asc")] Ascending,
    [EnumMember(Value = "desc")] Descending
}
