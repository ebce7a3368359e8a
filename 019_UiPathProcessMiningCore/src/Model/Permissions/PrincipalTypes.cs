/*
 * User or Group, written by StringEnumConverter as their member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Permissions;

[JsonConverter(typeof(StringEnumConverter))]
public enum PrincipalTypes
{
    User,
    Group,
}
