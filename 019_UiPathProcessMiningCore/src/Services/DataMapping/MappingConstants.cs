/*
 * Defines enums for mapping data types and severities; each member is serialized as its lowercase
 * EnumMember string by both Newtonsoft.Json and System.Text.Json.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Contracts.Utils;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

[JsonConverter(typeof(StringEnumConverter))]
[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumMemberConverter<MappingDataType>))]
public enum MappingDataType
{
    [EnumMember(Value = "text")] Text,
    [EnumMember(Value = "integer")] Integer,
    [EnumMember(Value = "number")] Number,
    [EnumMember(Value = "boolean")] Boolean,
    /// <summary>
    /// Date and DateTime are distinct members, so they serialize as "date" and "datetime"
    /// respectively.
    /// </summary>
    [EnumMember(Value = "date")] Date,
    [EnumMember(Value = "datetime")] DateTime
}

[JsonConverter(typeof(StringEnumConverter))]
[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumMemberConverter<Severity>))]
public enum Severity
{
    [EnumMember(Value = "error")] Error,
    [EnumMember(Value = "warning")] Warning
}
