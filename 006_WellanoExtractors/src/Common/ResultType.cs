namespace Wellano.Extractors.Common
{
    /// <summary>
    /// The form a result column's values take: the raw SAP forms (strings, packed numbers, raw
    /// bytes ...) and the converted .NET forms the conversions produce.
    /// </summary>
    public enum ResultType
    {
        StringLengthMax,
        StringLengthUnknown,
        NumericString,
        QuantityStringLengthMax,
        QuantityNumericString,
        Date,
        Time,
        PostingPeriod,
        DecimalTimeStampSeconds,
        DecimalTimeStampTicks,
        NativeTimeStamp,
        Decimal,
        Byte,
        Short,
        Int,
        Long,
        Double,
        ByteArrayLengthExact,
        ByteArrayLengthMax,
        ByteArrayLengthUnknown,
        HexStringLengthExact,
        HexStringLengthMax,
        HexStringLengthUnknown,
        ConvertedDate,
        ConvertedTime,
        ConvertedPostingPeriod,
        ConvertedTimeStampSeconds,
        ConvertedTimeStampTicks,
        GeometryEwkb,
        GeometryWkb,
        GeometryWkt,
    }
}
