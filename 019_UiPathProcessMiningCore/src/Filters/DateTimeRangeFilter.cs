/*
 * A range filter over timestamps that rejects non-UTC bounds when it is constructed.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public class DateTimeRangeFilter : RangeFilter<DateTime, DataTypeTimestamp>
{
    public DateTimeRangeFilter(
        IField dimension,
        FilterRange<DateTime, DataTypeTimestamp> range,
        bool invert)
        : base(dimension, range, invert)
    {
        // The base constructor runs first. A null bound passes; only a bound whose Kind is Local
        // or Unspecified throws.
        if (range.Start is { Kind: not DateTimeKind.Utc })
            throw new ArgumentException("Range start must be specified in UTC", nameof(range));
        if (range.End is { Kind: not DateTimeKind.Utc })
            throw new ArgumentException("Range end must be specified in UTC", nameof(range));
    }
}
