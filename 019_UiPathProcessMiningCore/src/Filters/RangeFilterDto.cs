/*
 * Abstract base record for range filters on one typed field. When deserialized through
 * JsonSubtypes, the JSON "Type" value selects DateTimeRangeFilterDto or NumericRangeFilterDto, and
 * any unmatched value falls back to UnknownFilterDto.
 */
using UiPath.ProcessMining.Core.Filters;
using JsonSubTypes;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using KnownTypeAttribute = System.Runtime.Serialization.KnownTypeAttribute;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters
{
    /// <summary>
    /// Base class for numeric / dateTime filters
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), "Type")]
    [KnownType(typeof(DateTimeRangeFilterDto))]
    [JsonSubtypes.KnownSubType(typeof(DateTimeRangeFilterDto), ValuesType.DateTimeValues)]
    [KnownType(typeof(NumericRangeFilterDto))]
    [JsonSubtypes.KnownSubType(typeof(NumericRangeFilterDto), ValuesType.NumericValues)]
    [JsonSubtypes.FallBackSubType(typeof(UnknownFilterDto))]
    public abstract record RangeFilterDto<T, TT> : TypedSingleFieldFilterDto where T : struct where TT : INodeDataType, new()
    {
        /// <summary>
        /// Both known subtypes report RangeFilter unless they override this themselves.
        /// </summary>
        public override FilterKind Kind => FilterKind.RangeFilter;
        /// <summary>
        /// When the JSON omits a range, both bounds are default(T), for example zero for a numeric
        /// struct, and the flag is false.
        /// </summary>
        public FilterRange<T, TT> Range { get; init; } = new FilterRange<T, TT>(default, default, false);
    }
}
