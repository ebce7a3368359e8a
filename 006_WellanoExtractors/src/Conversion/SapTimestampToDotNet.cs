/*
 * Wraps a result table so that SAP timestamp and posting period columns are read as DateTime
 * values. ConvertColumn and ConvertValue switch on the same inner column types. Packed decimal
 * timestamps in seconds or ticks and native AbapTimestamp values become DateTime, and posting
 * period strings are parsed into a DateTime. Null inputs yield null, and every other column is
 * untouched.
 */
using System;
using System.Collections.Generic;
using ERPConnect;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public sealed class SapTimestampToDotNet : ValueConversionResult
{
    public SapTimestampToDotNet(in IResultTable innerTable, in IList<ResultColumn> resultColumns)
        : base(innerTable, resultColumns) { }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn)
    {
        ResultType resultType;
        switch (resultColumn.ResultType)
        {
            case ResultType.DecimalTimeStampSeconds:
                resultType = ResultType.ConvertedTimeStampSeconds;
                break;

            case ResultType.DecimalTimeStampTicks:
            case ResultType.NativeTimeStamp:
                // Native timestamps share the ticks label, so ToString formats them with seven
                // fractional digits, like tick-precision decimals.
                resultType = ResultType.ConvertedTimeStampTicks;
                break;

            case ResultType.PostingPeriod:
                resultType = ResultType.ConvertedPostingPeriod;
                break;

            default:
                resultType = resultColumn.ResultType;
                break;
        }

        return resultColumn.With(in resultType);
    }

    protected override object? ConvertValue(in ResultColumn resultColumn, in object? value)
    {
        switch (resultColumn.ResultType)
        {
            case ResultType.DecimalTimeStampSeconds:
            case ResultType.DecimalTimeStampTicks:
                decimal? packedTimeStamp = (decimal?)value;
                if (!packedTimeStamp.HasValue)
                {
                    return null;
                }

                decimal packedNumber = packedTimeStamp.Value;
                // A packed number that TryToDateTime cannot turn into a DateTime yields null
                // rather than an exception.
                return AbapTimestamp.FromPackedNumber(ref packedNumber).TryToDateTime(out DateTime result)
                    ? result
                    : (DateTime?)null;

            case ResultType.NativeTimeStamp:
                AbapTimestamp? nativeTimeStamp = (AbapTimestamp?)value;
                if (!nativeTimeStamp.HasValue)
                {
                    return null;
                }

                return nativeTimeStamp.Value.TryToDateTime(out DateTime nativeResult)
                    ? nativeResult
                    : (DateTime?)null;

            case ResultType.PostingPeriod:
                string? yearMonth = (string?)value;
                // No Try variant is used here, so the outcome on malformed text is left to
                // AbapPostingPeriod.Parse.
                return yearMonth != null
                    ? AbapPostingPeriod.Parse(ref yearMonth).ToDateTime()
                    : (DateTime?)null;

            default:
                return value;
        }
    }
}
