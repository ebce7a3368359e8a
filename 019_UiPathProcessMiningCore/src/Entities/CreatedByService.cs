/*
 * Enum of creating services, written to JSON as EnumMember strings, with numbers fixed at 0 and 1.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Entities;

[JsonConverter(typeof(StringEnumConverter))]
public enum CreatedByService
{
    [EnumMember(Value = "ProcessMining")]
    ProcessMining = 0,

    [EnumMember(Value = "Maestro")]
    Maestro = 1
}
