/*
 * None is 0, the value of an unset field; the other three kinds carry EnumMember strings equal to
 * their member names.
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum DataPlatformKind
{
    None,

    [EnumMember(Value = "SQL_SERVER")] SQL_SERVER,

    [EnumMember(Value = "SNOWFLAKE")] SNOWFLAKE,

    [EnumMember(Value = "DATABRICKS")] DATABRICKS
}
