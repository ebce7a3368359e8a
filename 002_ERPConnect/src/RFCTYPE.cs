namespace ERPConnect
{
    /// <summary>
    /// Data types of RFC parameters and table columns. Callers use both the short names (CHAR) and
    /// the classic SDK names (RFCTYPE_CHAR); each pair shares one value.
    /// </summary>
    public enum RFCTYPE
    {
        CHAR = 0,
        DATE = 1,
        BCD = 2,
        TIME = 3,
        BYTE = 4,
        TABLE = 5,
        NUM = 6,
        FLOAT = 7,
        INT = 8,
        INT2 = 9,
        INT1 = 10,
        STRUCTURE = 17,
        DECF16 = 23,
        DECF34 = 24,
        STRING = 29,
        XSTRING = 30,
        INT8 = 31,
        UTCLONG = 32,

        ITAB = TABLE,
        RFCTYPE_CHAR = CHAR,
        RFCTYPE_DATE = DATE,
        RFCTYPE_BCD = BCD,
        RFCTYPE_TIME = TIME,
        RFCTYPE_BYTE = BYTE,
        RFCTYPE_TABLE = TABLE,
        RFCTYPE_NUM = NUM,
        RFCTYPE_FLOAT = FLOAT,
        RFCTYPE_INT = INT,
        RFCTYPE_INT2 = INT2,
        RFCTYPE_INT1 = INT1,
        RFCTYPE_STRUCTURE = STRUCTURE,
        RFCTYPE_DECF16 = DECF16,
        RFCTYPE_DECF34 = DECF34,
        RFCTYPE_STRING = STRING,
        RFCTYPE_XSTRING = XSTRING,
        RFCTYPE_INT8 = INT8,
        RFCTYPE_UTCL = UTCLONG,
    }
}
