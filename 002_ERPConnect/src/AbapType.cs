namespace ERPConnect
{
    /// <summary>
    /// ABAP built-in types. The first block is the set the column mappings work on; the other names
    /// are the vocabularies older callers and stored definitions use, each an alias of the type it
    /// means. Names without a counterpart in the first block get values of their own.
    /// </summary>
    public enum AbapType
    {
        None = 0,
        Int = 1,
        Int1 = 2,
        Int2 = 3,
        Decf = 4,
        Float = 5,
        Int8 = 6,
        Char = 7,
        Numc = 8,
        Date = 9,
        Time = 10,
        Byte = 11,
        Xstring = 12,
        String = 13,
        RawD3 = 14,
        RawD4 = 15,
        AccpL = 16,
        AccpS = 17,
        AccpM = 18,
        AccpN = 19,
        Ggm1 = 20,

        // Types with no counterpart above
        CurrencyAdjustedDecimals = 21,
        Quantity = 22,
        IndependentQuantity = 23,
        CharLangVar = 24,
        RawLangVar = 25,
        UCString = 26,
        UnicodeCharacter = 27,
        Character_256 = 28,

        // Dictionary spellings
        CHAR = Char,
        NUMC = Numc,
        DEC = Decf,
        Packed = Decf,
        I2 = Int2,
        INT1 = Int1,
        STRING = String,
        SSTRING = String,
        RAWSTRING = Xstring,
        LongCharacter = Char,
        Decimal16 = RawD3,

        // Result column names
        Integer = Int,
        Short = Int2,
        Long = Int8,
        Numeric = Numc,
        BigIntNumeric = Decf,
        ByteArray = Byte,
        FiscalYearPeriod = AccpN,
        DecimalTimeStampSeconds = AccpS,
        DecimalTimestampTicks = AccpM,
        NativeTimestamp = AccpL,

        // Stored definition names
        CharacterString = Char,
        CharacterStringOfVariableLength = String,
        NumericCharacterString = Numc,
        ByteSequence = Byte,
        ByteSequenceOfVariableLength = Xstring,
        OneByteInteger = Int1,
        TwoByteInteger = Int2,
        FourByteInteger = Int,
        EightByteInteger = Int8,
        FloatingPoint = Float,
        PackedNumber = Decf,
        PostingPeriod = AccpN,
        DecimalTimeStampTicks = AccpM,
        NativeTimeStamp = AccpL,
    }
}
