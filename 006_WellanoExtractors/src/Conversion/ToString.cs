/*
 * Final conversion stage that turns every cell into a string, or into the null replacement for
 * null cells. ConvertColumn relabels each column with a string type and a maximum length wide
 * enough for the formatted value. ConvertValue formats the value with the invariant culture, the
 * configured date and time formats and the decimal separator. Byte arrays and EWKB geometries
 * become hex strings. Column types missing from a switch throw: ArgumentOutOfRangeException for
 * columns and NotSupportedException for values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

/// <summary>Wraps another result table, converting all values to string</summary>
public sealed class ToString : ValueConversionResult
{
    private readonly string dateFormat;
    private readonly string timeFormat;
    private readonly string? nullReplacement;
    /// <summary>
    /// A clone is needed because the invariant culture's NumberFormatInfo is read-only. The second
    /// constructor sets separators on this copy, while the first keeps the invariant ".".
    /// </summary>
    private readonly NumberFormatInfo decimalFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();

    public ToString(
        in IResultTable innerTable,
        in IList<ResultColumn> resultColumns,
        in string dateFormat,
        in string timeFormat)
        : base(innerTable, resultColumns)
    {
        this.timeFormat = timeFormat;
        this.dateFormat = dateFormat;
    }

    public ToString(
        in IResultTable innerTable,
        in IList<ResultColumn> resultColumns,
        in string dateFormat,
        in string timeFormat,
        in string decimalSeparator,
        in string? nullReplacement)
        : this(innerTable, resultColumns, dateFormat, timeFormat)
    {
        decimalFormat.CurrencyDecimalSeparator = decimalSeparator;
        decimalFormat.NumberDecimalSeparator = decimalSeparator;
        decimalFormat.PercentDecimalSeparator = decimalSeparator;
        this.nullReplacement = nullReplacement;
    }

    /// <summary>
    /// Lengths are the widest output of the formats ConvertValue uses: 3 for "255", 6 for "-32768",
    /// 11 for "-2147483648", 19 for "yyyy-MM-ddTHH:mm:ss" and 27 with seven fractional digits. The
    /// decimal length of 31 fits a sign, a separator and 29 digits, as in
    /// "-0.0000000000000000000000000001", assuming a one-character separator. Byte arrays double
    /// their length at two hex digits per byte, and checked makes an overflowing length throw
    /// OverflowException.
    /// </summary>
    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn) =>
        resultColumn.ResultType switch
        {
            ResultType.NumericString or
            ResultType.StringLengthMax or
            ResultType.StringLengthUnknown or
            ResultType.HexStringLengthExact or
            ResultType.HexStringLengthMax or
            ResultType.HexStringLengthUnknown or
            ResultType.Date or
            ResultType.Time => new ResultColumn(resultColumn),

            ResultType.ConvertedDate or
            ResultType.ConvertedTime or
            ResultType.ConvertedPostingPeriod => resultColumn.With(ResultType.StringLengthUnknown),

            ResultType.ConvertedTimeStampSeconds => resultColumn.With(ResultType.StringLengthMax, 19),
            ResultType.ConvertedTimeStampTicks => resultColumn.With(ResultType.StringLengthMax, 27),

            ResultType.GeometryEwkb => resultColumn.With(ResultType.HexStringLengthUnknown),

            ResultType.Byte => resultColumn.With(ResultType.StringLengthMax, 3),
            ResultType.Short => resultColumn.With(ResultType.StringLengthMax, 6),
            ResultType.Int => resultColumn.With(ResultType.StringLengthMax, 11),
            ResultType.Long => resultColumn.With(ResultType.StringLengthMax, 37),

            // Compare MIN_DOUBLE and MAX_DOUBLE as defined in sapdb/Common/odpi/include/ODPIC.h
            // in sap/HANA_CLIENT_DOTNETCORE1_00_103 (CUDC06903_4).
            // Length is -2.2250738585072014X10^-308 plus 17 fractional digits.
            ResultType.Double => resultColumn.With(ResultType.StringLengthMax, 25),

            ResultType.Decimal => resultColumn.With(ResultType.StringLengthMax, 31),

            ResultType.ByteArrayLengthExact => resultColumn.With(
                ResultType.HexStringLengthExact,
                checked(resultColumn.Length * 2)),
            ResultType.ByteArrayLengthMax => resultColumn.With(
                ResultType.HexStringLengthMax,
                checked(resultColumn.Length * 2)),
            ResultType.ByteArrayLengthUnknown => resultColumn.With(
                ResultType.HexStringLengthUnknown,
                checked(resultColumn.Length * 2)),

            _ => throw new ArgumentOutOfRangeException()
        };

    /// <summary>
    /// Days and fractional seconds are dropped. The time of day is placed on the first day of year
    /// 1 so that timeFormat can be applied, e.g. 1.02:03:04.5 becomes 02:03:04 under "HH:mm:ss".
    /// </summary>
    private string TimeSpanToString(in TimeSpan timeSpan)
    {
        var dateTime = new DateTime(1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        return dateTime.ToString(timeFormat, CultureInfo.InvariantCulture);
    }

    protected override object? ConvertValue(in ResultColumn resultColumn, in object? value)
    {
        // Nulls return before the type switch, so the replacement applies to every column type;
        // with the first constructor it stays null.
        if (value == null)
        {
            return nullReplacement;
        }

        object? stringValue;
        switch (resultColumn.ResultType)
        {
            case ResultType.NumericString:
            case ResultType.StringLengthMax:
            case ResultType.StringLengthUnknown:
            case ResultType.HexStringLengthExact:
            case ResultType.HexStringLengthMax:
            case ResultType.HexStringLengthUnknown:
            case ResultType.Date:
            case ResultType.Time:
                // These values are returned as read, with no cast or check.
                stringValue = value;
                break;

            case ResultType.Byte:
                stringValue = ((byte)value).ToString(CultureInfo.InvariantCulture);
                break;

            case ResultType.Short:
                stringValue = ((short)value).ToString(CultureInfo.InvariantCulture);
                break;

            case ResultType.Int:
                stringValue = ((int)value).ToString(CultureInfo.InvariantCulture);
                break;

            case ResultType.Long:
                stringValue = ((long)value).ToString(CultureInfo.InvariantCulture);
                break;

            case ResultType.Double:
                // E17 prints 17 fractional digits in scientific notation, which is the width
                // behind the column length of 25, and it uses the configured decimal separator.
                stringValue = ((double)value).ToString("E17", decimalFormat);
                break;

            case ResultType.Decimal:
                stringValue = ((decimal)value).ToString(decimalFormat);
                break;

            case ResultType.ConvertedDate:
            case ResultType.ConvertedPostingPeriod:
                // Both use dateFormat; posting periods arrive here as DateTime from
                // SapTimestampToDotNet.
                stringValue = ((DateTime)value).ToString(dateFormat, CultureInfo.InvariantCulture);
                break;

            case ResultType.ConvertedTime:
                var timeSpan = (TimeSpan)value;
                stringValue = TimeSpanToString(in timeSpan);
                break;

            case ResultType.ConvertedTimeStampSeconds:
                // The timestamp formats ignore dateFormat and timeFormat and always give fixed
                // ISO-style text.
                stringValue = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                break;

            case ResultType.ConvertedTimeStampTicks:
                stringValue = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                break;

            case ResultType.ByteArrayLengthExact:
            case ResultType.ByteArrayLengthMax:
            case ResultType.ByteArrayLengthUnknown:
            case ResultType.GeometryEwkb:
                // GeometryEwkb bytes are hex-encoded as they are, SRID included, matching the
                // HexStringLengthUnknown column.
                stringValue = StringHelper.ToHexString((byte[])value);
                break;

            default:
                throw new NotSupportedException($"{resultColumn.ResultType} not supported.");
        }

        return stringValue;
    }
}
