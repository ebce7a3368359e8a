/*
 * Flags for where an expression may be used; Any = Aggregation | RowBased = 1 | 2 = 3, and None is
 * 0.
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions;

[Flags]
public enum ExpressionScope
{
    [EnumMember(Value = "none")] None = 0,
    [EnumMember(Value = "aggregation")] Aggregation = 1 << 0,
    [EnumMember(Value = "row based")] RowBased = 1 << 1,
    [EnumMember(Value = "any")] Any = Aggregation | RowBased,
}
