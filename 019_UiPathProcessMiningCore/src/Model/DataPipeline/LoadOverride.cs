/*
 * Load override choices, each paired with a camelCase EnumMember string such as skipLoad for the
 * attached converter; SkipLoad is 0 and Automatic is 3.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Contracts.Utils;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

[JsonConverter(typeof(JsonStringEnumMemberConverter<LoadOverride>))]
public enum LoadOverride
{
    [EnumMember(Value = "skipLoad")] SkipLoad,

    [EnumMember(Value = "rebuild")] Rebuild,

    [EnumMember(Value = "reload")] Reload,

    [EnumMember(Value = "automatic")] Automatic
}
