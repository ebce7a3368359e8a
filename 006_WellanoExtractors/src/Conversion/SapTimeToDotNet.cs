/*
 * Wraps a result table so that SAP time columns (ResultType.Time) are read as .NET values and
 * relabeled ConvertedTime. Other columns and values pass through unchanged.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public sealed class SapTimeToDotNet : ValueConversionResult
{
    private readonly bool onlyTimeOfDay;

    public SapTimeToDotNet(in IResultTable innerTable, in IList<ResultColumn> resultColumns, in bool onlyTimeOfDay)
        : base(innerTable, resultColumns) =>
        this.onlyTimeOfDay = onlyTimeOfDay;

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn)
    {
        ResultType resultType = resultColumn.ResultType == ResultType.Time
            ? ResultType.ConvertedTime
            : resultColumn.ResultType;
        return resultColumn.With(in resultType);
    }

    protected override object? ConvertValue(in ResultColumn resultColumn, in object? value)
    {
        if (resultColumn.ResultType == ResultType.Time)
        {
            var timeString = (string?)value;
            // The inner value is cast to string, null included, and the onlyTimeOfDay flag chosen
            // at construction picks which SapTimeConverter method builds the result.
            return onlyTimeOfDay
                ? SapTimeConverter.ConvertToTimeOfDay(in timeString)
                : SapTimeConverter.ConvertToTimeSpan(in timeString);
        }

        return value;
    }
}
