/*
 * Purge schedule kinds; EnumMember gives their serialized names, "hourly" and "daily".
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Services.Purge
{
    
    public enum PurgeJobType
    {
        [EnumMember(Value = "hourly")]
        Hourly,
        [EnumMember(Value = "daily")]
        Daily
    }
}
