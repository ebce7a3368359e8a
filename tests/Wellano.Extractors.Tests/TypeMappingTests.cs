/*
 * Checks conversions among dictionary type names, AbapType values, RFC types, .NET types and
 * lengths. It also checks how AbapColumn definitions become ResultColumn entries with a result
 * type and length. Names is a shared column-name converter used both here and by ConversionTests.
 */
using ERPConnect;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Tests;

public class TypeMappingTests
{
    internal static readonly ColumnNameConverter Names = new(new NameConverter(), '_', ColumnNameStyle.Code);

    [Fact]
    public void DictionaryTypesMapToRfcAndDotNetTypes()
    {
        Assert.Equal(AbapType.Decf, AbapColumn.FromDdicType("CURR"));
        // The data element name changes the result: a TIMESTAMP element over DEC maps to AccpS.
        Assert.Equal(AbapType.AccpS, AbapColumn.FromDataElementAndDdicType("TIMESTAMP", "DEC"));
        Assert.Equal(RFCTYPE.RFCTYPE_BCD, AbapColumn.ToRfcType(AbapType.Decf));
        Assert.Equal(AbapType.Int2, AbapColumn.FromRfcType(RFCTYPE.INT2));
        Assert.Equal(typeof(decimal), AbapColumn.ToDotNetType(AbapType.Decf));
        Assert.Equal('P', AbapType.Decf.ToAbapTypeId());
        // 15 digits with 2 decimals: sign and point added, 8 packed bytes
        Assert.Equal(17, AbapType.Decf.ToStringLength(15, 2));
        Assert.Equal(8, AbapType.Decf.ToByteLength(15, true));
        // Char takes two bytes per character here, so 10 characters need 20 bytes.
        Assert.Equal(20, AbapType.Char.ToByteLength(10, true));
        // the stored definitions' names are the same types
        Assert.Equal(AbapType.Int, AbapType.FourByteInteger);
        Assert.Equal(AbapType.Char, AbapType.CHAR);
    }

    [Theory]
    [InlineData("DATS", 0, ResultType.Date, 8)]
    [InlineData("INT1", 0, ResultType.Byte, 0)]
    [InlineData("RAW", 16, ResultType.ByteArrayLengthExact, 16)]
    [InlineData("NUMC", 10, ResultType.NumericString, 10)]
    [InlineData("ACCP", 0, ResultType.PostingPeriod, 6)]
    public void AbapColumnsBecomeResultColumns(string ddicType, int length, ResultType resultType, int resultLength)
    {
        // Each column is built from the dictionary type name, so every row also tests that lookup.
        var column = new AbapColumn("F", "Field", AbapColumn.FromDdicType(ddicType), length, 0);
        var result = ResultColumn.New(Names, column, "T");
        // Fixed-width types ignore the length passed in, so DATS gives 8 and ACCP gives 6, while
        // RAW and NUMC keep the given length.
        Assert.Equal((resultType, resultLength), (result.ResultType, result.Length));
    }

    [Fact]
    public void TypesWithoutResultFormAreRejected()
    {
        // String has no result form, so building a column for it throws ArgumentException.
        Assert.Throws<ArgumentException>(() => ResultColumn.New(Names, "S", "", "T", AbapType.String, 0, 0));
        // An unknown type id maps to AbapType.None instead of throwing.
        Assert.Equal(AbapType.None, AbapColumn.FromAbapTypeId("??"));
    }
}
