/*
 * Top-level audit categories, serialized as their EnumMember strings. Each IAuditDetails pairs one
 * of these with an Action.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Repositories.Audit;

[JsonConverter(typeof(StringEnumConverter))]
public enum Category
{
    [EnumMember(Value = "AccessControl")]
    AccessControl,
    [EnumMember(Value = "AppLifecycle")]
    AppLifecycle,
    [EnumMember(Value = "Data")]
    Data
}
