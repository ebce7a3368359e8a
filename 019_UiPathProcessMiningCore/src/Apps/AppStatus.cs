using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Lifecycle state of an app and of each of its stages, stored as a tinyint. The hundreds give
/// the operation (1 create, 2 delete), the tens its state (10 done, 20 running, 30 failed); a
/// migration moves rows from 230, the former DeleteFailed, to 220, Deleting.
/// </summary>
public enum AppStatus : byte
{
    [EnumMember(Value = "Unknown")]
    Unknown = 0,
    [EnumMember(Value = "Created")]
    Created = 110,
    [EnumMember(Value = "Creating")]
    Creating = 120,
    [EnumMember(Value = "CreateFailed")]
    CreateFailed = 130,
    [EnumMember(Value = "Deleted")]
    Deleted = 210,
    [EnumMember(Value = "Deleting")]
    Deleting = 220
}
