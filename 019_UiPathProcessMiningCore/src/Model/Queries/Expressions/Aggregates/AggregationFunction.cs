/*
 * Lists the aggregation functions a query expression can apply. The StringEnumConverter attribute
 * makes Newtonsoft.Json read and write each member as its EnumMember string rather than a number,
 * so CountDistinct travels as "DISTINCT_COUNT".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

[JsonConverter(typeof(StringEnumConverter))]
public enum AggregationFunction
{
    [EnumMember(Value = "ANY")]
    Any,

    [EnumMember(Value = "DISTINCT_COUNT")]
    CountDistinct,

    [EnumMember(Value = "COUNT")]
    Count,

    /// <summary>
    /// The wire value "CASE_AVERAGE" still maps to this member, so payloads that carry it keep
    /// deserializing.
    /// </summary>
    [EnumMember(Value = "CASE_AVERAGE")]
    Obsolete__CaseAverage,

    [EnumMember(Value = "AVERAGE")]
    Average,

    [EnumMember(Value = "SUM")]
    Sum,

    [EnumMember(Value = "MAX")]
    Max,

    [EnumMember(Value = "MIN")]
    Min,

    [EnumMember(Value = "PERCENTAGE")]
    Percentage,

    [EnumMember(Value = "EXISTS")]
    Exists,

    [EnumMember(Value = "FORANY")]
    ForAny,

    [EnumMember(Value = "FORALL")]
    ForAll,

    [EnumMember(Value = "PERCENTILE")]
    Percentile,

    [EnumMember(Value = "MEDIAN")]
    Median,
}
