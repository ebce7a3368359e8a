/*
 * Stored row-level rules, one record per value or range filter type. Each record reports its rule
 * kind and value type. AsFilter builds the filter of the matching type on the field that getField
 * resolves from the rule's Dimension. Invert is passed through to that filter, but DisplayType
 * plays no part in building it.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Permissions;

// The rules a set of rules holds, as stored: each becomes the filter of the same kind on its
// field.

public record StringFilterRuleDto(FieldId Dimension, IReadOnlyCollection<string> Values, bool Invert, string DisplayType)
    : IValuesFilterRuleDto<string>
{
    /// <summary>
    /// Rules that list values report ValuesFilter; the range rules further down report RangeFilter.
    /// </summary>
    public RuleKind Kind => RuleKind.ValuesFilter;

    public ValuesType Type => ValuesType.StringValues;

    /// <summary>
    /// The filter receives the Values collection itself and the Invert flag unchanged.
    /// </summary>
    public Filter AsFilter(GetFieldFunc getField) => new StringValueFilter(getField(Dimension), Values, Invert);
}

public record NumericFilterRuleDto(FieldId Dimension, IReadOnlyCollection<decimal?> Values, bool Invert, string DisplayType)
    : IValuesFilterRuleDto<decimal?>
{
    public RuleKind Kind => RuleKind.ValuesFilter;

    public ValuesType Type => ValuesType.NumericValues;

    /// <summary>
    /// Values may contain null, since its element type is decimal?.
    /// </summary>
    public Filter AsFilter(GetFieldFunc getField) => new NumericValueFilter(getField(Dimension), Values, Invert);
}

public record BooleanFilterRuleDto(FieldId Dimension, IReadOnlyCollection<bool?> Values, bool Invert, string DisplayType)
    : IValuesFilterRuleDto<bool?>
{
    public RuleKind Kind => RuleKind.ValuesFilter;

    public ValuesType Type => ValuesType.BooleanValues;

    /// <summary>
    /// Values may contain null, since its element type is bool?.
    /// </summary>
    public Filter AsFilter(GetFieldFunc getField) => new BooleanValueFilter(getField(Dimension), Values, Invert);
}

public record DateTimeRangeFilterRuleDto(FieldId Dimension, FilterRange<DateTime, DataTypeTimestamp> Range, bool Invert, string DisplayType)
    : IRangeFilterRuleDto<DateTime, DataTypeTimestamp>
{
    public RuleKind Kind => RuleKind.RangeFilter;

    public ValuesType Type => ValuesType.DateTimeValues;

    /// <summary>
    /// The range keeps its DataTypeTimestamp type argument when it is handed to the filter.
    /// </summary>
    public Filter AsFilter(GetFieldFunc getField) => new DateTimeRangeFilter(getField(Dimension), Range, Invert);
}

public record NumericRangeFilterRuleDto(FieldId Dimension, FilterRange<decimal, DataTypeFloat> Range, bool Invert, string DisplayType)
    : IRangeFilterRuleDto<decimal, DataTypeFloat>
{
    public RuleKind Kind => RuleKind.RangeFilter;

    /// <summary>
    /// This reports NumericValues, the same as NumericFilterRuleDto, so only Kind tells a numeric
    /// range rule from a numeric value rule.
    /// </summary>
    public ValuesType Type => ValuesType.NumericValues;

    public Filter AsFilter(GetFieldFunc getField) => new NumericRangeFilter(getField(Dimension), Range, Invert);
}
