/*
 * Wraps a result table so that geometry columns delivered as EWKB are read as plain WKB.
 * ConvertColumn rewrites the column descriptions. ConvertValue receives each cell together with
 * the inner, unconverted column, which is why its check looks for GeometryEwkb. Nulls and other
 * column types pass through unchanged.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;
using Wellano.Ogc;

namespace Wellano.Extractors.Conversion;

/// <summary>Decorator for IResultTable which converts values of type <see cref="ResultType.GeometryEwkb" /> to <see
/// cref="ResultType.GeometryWkb" /></summary>
public sealed class EwkbToWkb : ValueConversionResult
{
    public EwkbToWkb(in IResultTable innerTable, in IList<ResultColumn> resultColumns)
        : base(innerTable, resultColumns) { }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn) =>
        resultColumn.ResultType == ResultType.GeometryEwkb
            ? resultColumn.With(ResultType.GeometryWkb)
            : new ResultColumn(resultColumn);

    protected override object? ConvertValue(in ResultColumn resultColumn, in object? value)
    {
        if (value == null)
        {
            return null;
        }

        if (resultColumn.ResultType != ResultType.GeometryEwkb)
        {
            return value;
        }

        var ewkb = (byte[])value;
        var byteOrder = WkbByteOrder.LittleEndian;
        // Drops the SRID and re-encodes the geometry with little-endian byte order.
        return Geometry.FromBinary(ref ewkb).WithoutSrid().ToBinary(ref byteOrder);
    }
}
