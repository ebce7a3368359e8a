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
        var dates = new SapDateToDotNet(table, columns, new SapDateConverter { MinDateReplacement = new DateTime(1970, 1, 1) });
        var converted = new NullAsDbNull(dates, dates.ConvertColumns().ToList());

        Assert.Equal(ResultType.ConvertedDate, converted.ConvertColumns().First().ResultType);
        converted.SelectedRowIndex = 0;
        Assert.Equal(new DateTime(2024, 1, 31), converted.GetValue(0));
        converted.SelectedRowIndex = 1;
        Assert.Equal(new DateTime(1970, 1, 1), converted.GetValue(0));
        Assert.Equal(DBNull.Value, converted.GetValue(1));
        Assert.Equal(new DateTime(1970, 1, 1), converted.ShallowCopy().GetValue(0));
    }

    [Fact]
    public void DecoratorWithoutInnerTableFails()
    {
        var converted = new NullAsDbNull(null!, new List<ResultColumn>());
        Assert.Throws<InvalidOperationException>(() => converted.RowsCount);
    }
}
