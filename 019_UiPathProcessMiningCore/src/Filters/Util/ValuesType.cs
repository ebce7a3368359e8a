/*
 * Value kinds of a filter rule; the EnumMember strings, such as "numeric", are the JSON names
 * wherever a converter honors them, as IRuleDto's Type does.
 */
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Filters.Util;

public enum ValuesType
{
    [EnumMember(Value = "string")]
    StringValues,

    [EnumMember(Value = "numeric")]
    NumericValues,

    [EnumMember(Value = "datetime")]
    DateTimeValues,

    [EnumMember(Value = "edge")]
    EdgeValues,

    [EnumMember(Value = "boolean")]
    BooleanValues
}
