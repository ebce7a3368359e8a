/*
 * Enumerates the binary operators of query expressions: arithmetic, comparison and logical.
 * EnumMember gives each a short lowercase wire name, so LessEqual becomes "le" and Unequal becomes
 * "ne".
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators;

public enum OperatorType
{
    [EnumMember(Value = "divide")]
    Divide,

    /// <summary>
    /// This is an operator between two expressions and is separate from the Percentage aggregation
    /// function.
    /// </summary>
    [EnumMember(Value = "percentage")]
    Percentage,

    [EnumMember(Value = "add")]
    Add,

    [EnumMember(Value = "subtract")]
    Subtract,

    [EnumMember(Value = "multiply")]
    Multiply,

    [EnumMember(Value = "lt")]
    Less,

    [EnumMember(Value = "le")]
    LessEqual,

    [EnumMember(Value = "gt")]
    Greater,

    [EnumMember(Value = "ge")]
    GreaterEqual,

    [EnumMember(Value = "eq")]
    Equal,

    [EnumMember(Value = "ne")]
    Unequal,

    [EnumMember(Value = "and")]
    And,

    [EnumMember(Value = "or")]
    Or,
}
