/*
 * Connection kinds written by Newtonsoft's StringEnumConverter through their EnumMember names,
 * such as "sapOnPrem". SAP has no EnumMember, so it is written as "SAP".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

[JsonConverter(typeof(StringEnumConverter))]
public enum ConnectionType
{
    [EnumMember(Value = "source")] Source,

    [EnumMember(Value = "target")] Target,

    [EnumMember(Value = "sapOnPrem")] SapOnPrem,

    [EnumMember(Value = "sqlServer")] SqlServer,

    SAP
}
