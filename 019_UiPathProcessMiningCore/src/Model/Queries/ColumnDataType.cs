/*
 * Column data types that Newtonsoft's StringEnumConverter writes as upper-case EnumMember strings,
 * for example TimestampNtz as "TIMESTAMP_NTZ". Unknown is 0, the value of an unset field.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Queries;

[JsonConverter(typeof(StringEnumConverter))]
public enum ColumnDataType
{
    [EnumMember(Value = "UNKNOWN")] Unknown,
    [EnumMember(Value = "LEGACYINGESTION")] LegacyIngestion,
    [EnumMember(Value = "TEXT")] Text,
    [EnumMember(Value = "NUMBER")] Number,
    [EnumMember(Value = "FLOAT")] Float,
    [EnumMember(Value = "BOOLEAN")] Boolean,
    [EnumMember(Value = "DATE")] Date,
    [EnumMember(Value = "TIMESTAMP_NTZ")] TimestampNtz
}
