namespace ERPConnect
{
    /// <summary>
    /// The header RFC_GET_NAMETAB returns for a structure: its name, field count and row length.
    /// Before release 6.20 the numbers are two bytes wide, later four; both are big endian.
    /// </summary>
    internal readonly struct X030L
    {
        internal X030L(in RFCStructure header)
        {
            TabName = ((string)header["TABNAME"]).Trim();
            FieldCount = RfcGetNameTabWrapper.BigEndianToShortOrInt((byte[])header["FLDCNT"]);
            TabLength = RfcGetNameTabWrapper.BigEndianToShortOrInt((byte[])header["TABLEN"]);
        }

        internal string TabName { get; }

        internal int FieldCount { get; }

        internal int TabLength { get; }

        internal static RFCTableColumnCollection CreateStructure(bool isUnicode, bool isNewVersion)
        {
            int charSize = isUnicode ? 2 : 1;
            int numberSize = isNewVersion ? 4 : 2;
            return new RFCTableColumnCollection
            {
                { "TABNAME", 30 * charSize, RFCTYPE.CHAR },
                { "FLDCNT", numberSize, RFCTYPE.BYTE },
                { "TABLEN", numberSize, RFCTYPE.BYTE },
            };
        }
    }
}
