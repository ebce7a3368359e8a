/*
 * Flags for extra bins; besides None (0), only Null (1) is defined, and StringEnumConverter writes
 * it as "null".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Queries;

[Flags]
[JsonConverter(typeof(StringEnumConverter))]
public enum ExtraBins
{
    [EnumMember(Value = "none")] None = 0,
    [EnumMember(Value = "null")] Null = 1 << 0,
}
