/*
 * Enumerates the named functions a query expression may call, each with a lowercase EnumMember
 * wire name such as "isnotnull". Unlike AggregationFunction, this enum carries no JsonConverter
 * attribute, so string output depends on how the serializer is configured.
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;

public enum FunctionType
{
    [EnumMember(Value = "not")]
    Not,

    [EnumMember(Value = "isnull")]
    IsNull,

    [EnumMember(Value = "isnotnull")]
    IsNotNull,

    [EnumMember(Value = "if")]
    If,

    [EnumMember(Value = "in")]
    In,

    [EnumMember(Value = "substring")]
    Substring,

    [EnumMember(Value = "left")]
    Left,

    [EnumMember(Value = "right")]
    Right,

    [EnumMember(Value = "concat")]
    Concat,

    [EnumMember(Value = "coalesce")]
    Coalesce,

    [EnumMember(Value = "aggregateby")]
    AggregateBy,
}
