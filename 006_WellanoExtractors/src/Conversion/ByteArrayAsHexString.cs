/*
 * Wraps a result table so that byte-array columns are reported as hex-string columns and their
 * values are returned as hex text. ConvertColumn rewrites each column's type and length, and
 * ConvertValue converts each value. Both apply the same rule, so a column's declared type always
 * matches the values it returns. When onlyLengthExact is set, only fixed-length byte arrays are
 * converted. Max-length and unknown-length arrays are then left as raw bytes.
 */
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public sealed class ByteArrayAsHexString : ValueConversionResult
{
    /// <summary>
    /// When true, limits conversion to ByteArrayLengthExact columns; the other byte-array kinds
    /// keep their original type and values.
    /// </summary>
    private readonly bool onlyLengthExact;

    public ByteArrayAsHexString(
        in IResultTable innerTable,
        in IList<ResultColumn> innerColumns,
        in bool onlyLengthExact)
        : base(in innerTable, in innerColumns)
    {
        this.onlyLengthExact = onlyLengthExact;
    }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn)
    {
        // The length is doubled because each byte becomes two text characters, so a 16-byte column
        // becomes 32. Non-byte columns are copied unchanged.
        return resultColumn.ResultType switch
        {
            ResultType.ByteArrayLengthExact => resultColumn.With(ResultType.HexStringLengthExact, resultColumn.Length * 2),
            ResultType.ByteArrayLengthMax => onlyLengthExact ? new ResultColumn(resultColumn) : resultColumn.With(ResultType.HexStringLengthMax, resultColumn.Length * 2),
            ResultType.ByteArrayLengthUnknown => onlyLengthExact ? new ResultColumn(resultColumn) : resultColumn.With(ResultType.HexStringLengthUnknown, resultColumn.Length * 2),
            _ => new ResultColumn(resultColumn),
        };
    }

    protected override object ConvertValue(in ResultColumn resultColumn, in object value)
    {
        // The type tested here is the byte-array type, so the decision mirrors ConvertColumn case
        // by case. A null value is passed through instead of being cast.
        if ((resultColumn.ResultType == ResultType.ByteArrayLengthExact || !onlyLengthExact && resultColumn.ResultType is ResultType.ByteArrayLengthMax or ResultType.ByteArrayLengthUnknown) && value != null)
            return ((byte[])value).ToHexString();
        return value;
    }
}
