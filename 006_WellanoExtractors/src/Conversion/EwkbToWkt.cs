/*
 * Wraps a result table so that geometry columns delivered as EWKB are read as WKT text.
 * ConvertValue checks the inner column, which is still typed GeometryEwkb. Nulls and other types
 * are returned untouched.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;
using Wellano.Ogc;

namespace Wellano.Extractors.Conversion;

/// <summary>Decorator for IResultTable which converts values of type <see cref="ResultType.GeometryEwkb" /> to <see
/// cref="ResultType.GeometryWkt" /></summary>
public sealed class EwkbToWkt : ValueConversionResult
{
    public EwkbToWkt(in IResultTable innerTable, in IList<ResultColumn> resultColumns)
        : base(innerTable, resultColumns) { }

    protected override ResultColumn ConvertColumn(in ResultColumn resultColumn) =>
        resultColumn.ResultType == ResultType.GeometryEwkb
            ? resultColumn.With(ResultType.GeometryWkt)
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
        // Unlike EwkbToWkb, no WithoutSrid call is made here; the text comes from the parsed
        // geometry's ToString.
        return Geometry.FromBinary(ref ewkb).ToString();
    }
}
