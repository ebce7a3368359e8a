/*
 * Permission rules are deserialized by Newtonsoft in two steps. JsonSubtypes first reads Kind to
 * choose between a values rule and a range rule. It then reads that interface's Type to choose a
 * concrete class. Each rule becomes a query Filter through AsFilter.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static JsonSubTypes.JsonSubtypes;

namespace UiPath.ProcessMining.Core.Model.Permissions;

/// <summary>
/// Kind is the first discriminator: RuleKind.ValuesFilter maps to the values interface and
/// RuleKind.RangeFilter to the range interface.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), nameof(Kind))]
[KnownSubType(typeof(IValuesFilterRuleDto<>), RuleKind.ValuesFilter)]
[KnownSubType(typeof(IRangeFilterRuleDto<,>), RuleKind.RangeFilter)]
public interface IRuleDto
{
    [JsonConverter(typeof(StringEnumConverter))]
    RuleKind Kind { get; }

    bool Invert { get; }
    string DisplayType { get; }

    /// <summary>
    /// getField maps a FieldId to its IField, which an implementation can use while building the
    /// Filter.
    /// </summary>
    Filter AsFilter(GetFieldFunc getField);
}

/// <summary>
/// Values rules map only string, numeric and boolean Type values; other ValuesType members, such as
/// datetime, have no mapping here.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), nameof(Type))]
[KnownSubType(typeof(StringFilterRuleDto), ValuesType.StringValues)]
[KnownSubType(typeof(NumericFilterRuleDto), ValuesType.NumericValues)]
[KnownSubType(typeof(BooleanFilterRuleDto), ValuesType.BooleanValues)]
public interface IValuesFilterRuleDto<out T> : ITypedFilterRuleDto
{
    IReadOnlyCollection<T> Values { get; }
}

/// <summary>
/// Range rules map only datetime and numeric Type values; T must be a struct, and TT a node data
/// type with a parameterless constructor.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), nameof(Type))]
[KnownSubType(typeof(DateTimeRangeFilterRuleDto), ValuesType.DateTimeValues)]
[KnownSubType(typeof(NumericRangeFilterRuleDto), ValuesType.NumericValues)]
public interface IRangeFilterRuleDto<T, TT> : ITypedFilterRuleDto
    where T : struct
    where TT : INodeDataType, new()
{
    FilterRange<T, TT> Range { get; }
}

public interface ISingleFieldFilterRuleDto : IRuleDto
{
    FieldId Dimension { get; }
}

public interface ITypedFilterRuleDto : ISingleFieldFilterRuleDto
{
    [JsonConverter(typeof(StringEnumConverter))]
    ValuesType Type { get; }
}
