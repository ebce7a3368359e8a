/*
 * Rule kinds; EnumMember gives them the "values" and "range" names.
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.Permissions;

public enum RuleKind
{
    [EnumMember(Value = "values")]
    ValuesFilter,

    [EnumMember(Value = "range")] RangeFilter
}
