/*
 * Range filter over decimal values with a float data type; the constructor hands everything to
 * RangeFilter unchanged.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public class NumericRangeFilter : RangeFilter<decimal, DataTypeFloat>
{
    public NumericRangeFilter(IField dimension, FilterRange<decimal, DataTypeFloat> range, bool invert) : base(dimension, range, invert)
    {
    }
}
