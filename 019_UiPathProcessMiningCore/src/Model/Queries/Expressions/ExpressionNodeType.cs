/*
 * Kinds of node in an expression tree, written by Newtonsoft's StringEnumConverter as lower-case
 * EnumMember strings such as "reference"; Aggregate is 0.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions;

[JsonConverter(typeof(StringEnumConverter))]
public enum ExpressionNodeType
{
    [EnumMember(Value = "aggregate")] Aggregate,
    [EnumMember(Value = "operator")] Operator,
    [EnumMember(Value = "function")] Function,
    [EnumMember(Value = "constant")] Constant,
    [EnumMember(Value = "reference")] Reference
}
