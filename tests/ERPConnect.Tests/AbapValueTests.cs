/*
 * Checks how the ABAP value helpers turn SAP text and packed bytes into .NET values, and what they
 * raise on bad input. Dates, packed numbers, posting periods and typed strings are each parsed
 * from sample values. For each, a range error (a valid format with an impossible value) raises a
 * different exception from a format error (a non-digit).
 */
using ERPConnect;

namespace ERPConnect.Tests;

public class AbapValueTests
{
    [Fact]
    public void AbapDateParsesAndChecksRanges()
    {
        // 2024 is a leap year, so February 29 passes the day check here but fails for 2023 below.
        var date = AbapDate.Parse("20240229");
        Assert.Equal((2024, 2, 29), (date.Year, date.Month, date.Day));
        // The all-zero date is accepted as the initial value rather than being rejected by the
        // month and day range checks.
        Assert.Equal(AbapDate.InitialValue, AbapDate.Parse("00000000"));
        Assert.Throws<ArgumentOutOfRangeException>(() => AbapDate.Parse("20230229"));
        Assert.Throws<FormatException>(() => AbapDate.Parse("2024022X"));
        // TryParse reports month 13 by returning false instead of throwing as Parse does.
        Assert.False(AbapDate.TryParse("20241301", out _));
    }

    [Fact]
    public void AbapPackedNumberReadsTextAndBcd()
    {
        // A trailing minus sign, as SAP writes it in text, makes the value negative.
        Assert.Equal(-1234.56m, AbapPackedNumber.ToDecimal("1234.56-"));
        Assert.Equal(-12.3m, AbapPackedNumber.ToDecimal(" -12.3 "));
        // 0x12 0x34 0x5C is +12345; two decimals give 123.45, sign D makes it negative
        Assert.Equal(123.45m, AbapPackedNumber.ToDecimal(new ArraySegment<byte>(new byte[] { 0x12, 0x34, 0x5C }), 2));
        Assert.Equal(-123.45m, AbapPackedNumber.ToDecimal(new ArraySegment<byte>(new byte[] { 0x12, 0x34, 0x5D }), 2));
        // A 17-byte field is rejected as out of range before any nibble is read.
        Assert.Throws<ArgumentOutOfRangeException>(() => AbapPackedNumber.ToDecimal(new ArraySegment<byte>(new byte[17]), 0));
        Assert.Throws<FormatException>(() => AbapPackedNumber.ToDecimal("12a"));
    }

    [Fact]
    public void AbapPostingPeriodParsesAndChecksRanges()
    {
        var period = AbapPostingPeriod.Parse("202412");
        Assert.Equal(new DateTime(2024, 12, 1, 0, 0, 0, DateTimeKind.Utc), period.ToDateTime());
        // The all-zero period parses but has no calendar month, so ToDateTime gives null.
        Assert.Null(AbapPostingPeriod.Parse("000000").ToDateTime());
        Assert.Throws<ArgumentOutOfRangeException>(() => AbapPostingPeriod.Parse("202413"));
        Assert.Throws<FormatException>(() => AbapPostingPeriod.Parse("2024"));
    }

    [Fact]
    public void AbapStringParsesByType()
    {
        Assert.Equal(-42L, AbapString.ParseSignedInteger("42-"));
        Assert.Equal(7, AbapString.ParseUnsignedInteger(" 000007"));
        Assert.True(AbapString.ParseBoolean("X"));
        Assert.Equal(5m, AbapString.Parse("5.00", AbapType.PackedNumber));
        // Blank text gives null for an integer type rather than zero.
        Assert.Null(AbapString.Parse("  ", AbapType.Int));
        Assert.Throws<FormatException>(() => AbapString.ParseBoolean("Y"));
    }
}
