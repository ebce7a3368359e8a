/*
 * Wraps a result table so that non-null values of StringLengthMax and StringLengthUnknown columns
 * are run through StringFilter.RemoveControlCharacters. Column descriptions are copied unchanged.
 */
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

/// <summary>Wraps another result table, removing all control characters from string values</summary>
public sealed class WithoutControlChars : ValueConversionResult
{
    private readonly StringFilter stringFilter = new StringFilter();

    public WithoutControlChars(in IResultTable innerTable, in IList<ResultColumn> resultColumns)
        : base(innerTable, resultColumns) { }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn) =>
        new ResultColumn(resultColumn);

    protected override object? ConvertValue(in ResultColumn resultColumn, in object? value)
    {
        // Other string-like types, such as NumericString and the hex string types, are returned as
        // read.
        if (resultColumn.ResultType is not ResultType.StringLengthMax and not ResultType.StringLengthUnknown ||
            value == null)
        {
            return value;
        }

        return stringFilter.RemoveControlCharacters((string)value);
    }
}
