/*
 * Wraps a result table so that Byte columns are reported as Short, and each non-null byte value is
 * widened to a short.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public sealed class ByteAsShort : ValueConversionResult
{
    public ByteAsShort(in IResultTable innerTable, in IList<ResultColumn> resultColumns)
        : base(innerTable, resultColumns)
    {
    }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn)
    {
        if (resultColumn.ResultType != ResultType.Byte)
            return new ResultColumn(resultColumn);
        return resultColumn.With(ResultType.Short);
    }

    protected override object ConvertValue(in ResultColumn resultColumn, in object value)
    {
        if (resultColumn.ResultType != ResultType.Byte || value == null)
        {
            return value;
        }
        // A boxed byte can only be unboxed as byte, so it is unboxed first and then widened; a
        // direct (short) cast would throw InvalidCastException.
        return (short)(byte)value;
    }
}
