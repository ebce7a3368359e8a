/*
 * Defines enums for validation type, source type and file encoding, each serialized as its
 * EnumMember string through both JSON libraries.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Contracts.Utils;

namespace UiPath.ProcessMining.Core.Services.DataMapping;

[JsonConverter(typeof(StringEnumConverter))]
[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumMemberConverter<ValidationType>))]
public enum ValidationType
{
    /// <summary>
    /// ValidationType has a single member, so "specificationOnly" is its only accepted wire value.
    /// </summary>
    [EnumMember(Value = "specificationOnly")] SpecificationOnly
}

[JsonConverter(typeof(StringEnumConverter))]
[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumMemberConverter<SourceType>))]
public enum SourceType
{
    [EnumMember(Value = "database")] Database,
    [EnumMember(Value = "blob")] Blob
}

[JsonConverter(typeof(StringEnumConverter))]
[System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumMemberConverter<FileEncoding>))]
public enum FileEncoding
{
    /// <summary>
    /// Member names use underscores where the wire names use hyphens, so Utf_8 travels as "utf-8"
    /// and Iso_8859_1 as "iso-8859-1".
    /// </summary>
    [EnumMember(Value = "utf-8")] Utf_8,
    [EnumMember(Value = "iso-8859-1")] Iso_8859_1
}
