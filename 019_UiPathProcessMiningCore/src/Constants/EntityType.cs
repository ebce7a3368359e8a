/*
 * Lists entity kinds. Newtonsoft's StringEnumConverter writes each kind to JSON as its EnumMember
 * text instead of a number. The explicit values 0 to 4 keep the numeric form stable if members are
 * reordered.
 */
namespace UiPath.ProcessMining.Core.Constants
{
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum EntityType
    {
        [System.Runtime.Serialization.EnumMember(Value = "App")]
        App = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Principal")]
        Principal = 1,

        [System.Runtime.Serialization.EnumMember(Value = "Role")]
        Role = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Tenant")]
        Tenant = 3,

        [System.Runtime.Serialization.EnumMember(Value = "Stage")]
        Stage = 4
    }
}
