/*
 * Tests result-table decorators that convert the cells of the selected row. Dates become DateTime,
 * with a replacement for the all-zero date, and nulls become DBNull. EWKB geometry becomes WKT
 * text or WKB bytes without the SRID. Decorators are stacked over a StubResultTable, and each one
 * hands its converted column list to the next.
 */
using Wellano.Extractors.Common;
using Wellano.Extractors.Common.TestDoubles;
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Tests;

public class ConversionTests
{
    [Fact]
    public void DecoratorsConvertCellsOfTheSelectedRow()
    {
        var names = TypeMappingTests.Names;
        var columns = new List<ResultColumn> { ResultColumn.NewDate(names, "D", "", "T"), ResultColumn.NewInt(names, "I", "", "T") };
        var table = new StubResultTable(new object[][] { new object[] { "20240131", 1 }, new object[] { "00000000", null! } });
        // "00000000" cannot become a DateTime, so MinDateReplacement is returned for it.
        var dates = new SapDateToDotNet(table, columns, new SapDateConverter { MinDateReplacement = new DateTime(1970, 1, 1) });
        // NullAsDbNull wraps the date decorator and takes its converted columns, so callers see
        // the already-converted column types.
        var converted = new NullAsDbNull(dates, dates.ConvertColumns().ToList());

        Assert.Equal(ResultType.ConvertedDate, converted.ConvertColumns().First().ResultType);
        converted.SelectedRowIndex = 0;
        Assert.Equal(new DateTime(2024, 1, 31), converted.GetValue(0));
        converted.SelectedRowIndex = 1;
        Assert.Equal(new DateTime(1970, 1, 1), converted.GetValue(0));
        // In row 1 the date is replaced and the null int becomes DBNull.Value.
        Assert.Equal(DBNull.Value, converted.GetValue(1));
        // The shallow copy keeps the selected row 1 and the converter settings.
        Assert.Equal(new DateTime(1970, 1, 1), converted.ShallowCopy().GetValue(0));
    }

    [Fact]
    public void GeometriesLoseTheirSrid()
    {
        // EWKB little endian: polygon with SRID 4326, one ring of four points
        var ewkb = Convert.FromHexString("0103000020E61000000100000004000000" +
            "0000000000000000000000000000000000000000000000400000000000000000" +
            "000000000000F03F000000000000F03F00000000000000000000000000000000");
        var column = new ResultColumn(TypeMappingTests.Names, "G", "", "T", "", ResultType.GeometryEwkb, 0, 0, false, false);
        var table = new StubResultTable(new[] { new object[] { ewkb } }) { SelectedRowIndex = 0 };

        Assert.Equal("POLYGON ((0 0, 2 0, 1 1, 0 0))", new EwkbToWkt(table, new[] { column }).GetValue(0));
        var wkb = (byte[])new EwkbToWkb(table, new[] { column }).GetValue(0)!;
        // Only the first nine bytes of the output are compared.
        Assert.Equal("010300000001000000", Convert.ToHexString(wkb, 0, 9));
        // Swapping InnerTable for one that holds only the first 20 bytes makes parsing fail with
        // FormatException rather than return part of a geometry.
        Assert.Throws<FormatException>(() => new EwkbToWkt(table, new[] { column }) { InnerTable = new StubResultTable(new[] { new object[] { ewkb[..20] } }) { SelectedRowIndex = 0 } }.GetValue(0));
    }

    [Fact]
    public void DecoratorWithoutInnerTableFails()
    {
        var converted = new NullAsDbNull(null!, new List<ResultColumn>());
        // Reading RowsCount with a null inner table throws InvalidOperationException instead of a
        // NullReferenceException.
        Assert.Throws<InvalidOperationException>(() => converted.RowsCount);
    }
}
