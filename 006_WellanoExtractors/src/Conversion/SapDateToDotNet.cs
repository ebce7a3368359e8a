/*
 * Wraps a result table so that Date columns are reported as ConvertedDate. Their string values are
 * passed through the given SapDateConverter, and all other columns pass through unchanged.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public sealed class SapDateToDotNet : ValueConversionResult
{
    private readonly SapDateConverter converter;

    public SapDateToDotNet(
        in IResultTable innerTable,
        in IList<ResultColumn> resultColumns,
        in SapDateConverter converter)
        : base(in innerTable, in resultColumns)
    {
        this.converter = converter;
    }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn)
    {
        return resultColumn.ResultType != ResultType.Date ? new ResultColumn(resultColumn) : resultColumn.With(ResultType.ConvertedDate);
    }

    protected override object ConvertValue(in ResultColumn resultColumn, in object value)
    {
        // A Date value must be a string or null; null reaches the converter and returns
        // InvalidDateReplacement. The boxed result is null whenever the chosen replacement is
        // null.
        return ResultType.Date != resultColumn.ResultType ? value : converter.Convert((string)value);
    }
}
