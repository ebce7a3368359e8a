/*
 * Cache backends whose EnumMember values come from nameof, so each string always equals its member
 * name and changes with a rename.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Contracts.Utils;

namespace UiPath.ProcessMining.Core.Model.Config.Cache;

public enum DistributedCacheType
{
    [EnumMember(Value = nameof(SqlServer))]
    SqlServer,

    [EnumMember(Value = nameof(Redis))] Redis,

    [EnumMember(Value = nameof(Memory))] Memory
}
