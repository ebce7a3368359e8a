/*
 * Turns one RFC_GET_NAMETAB field row into plain values. The byte fields are decoded as big-endian
 * numbers, and EXID is reduced to one character. CreateStructure supplies the row layout for a
 * given Unicode setting and number width, and that layout decides whether the numbers arrive as 2
 * or 4 bytes.
 */
namespace ERPConnect
{
    /// <summary>
    /// One field of a structure as RFC_GET_NAMETAB returns it: name, position, offset and length
    /// in bytes, decimals and ABAP type id. Numbers are big endian, two bytes wide before release
    /// 6.20 and four after.
    /// </summary>
    internal readonly struct X031L
    {
        internal X031L(in RFCStructure row, bool isNewVersion)
        {
            TabName = ((string)row["TABNAME"]).Trim();
            FieldName = ((string)row["FIELDNAME"]).Trim();
            Position = RfcGetNameTabWrapper.BigEndianToShortOrInt((byte[])row["POSITION"]);
            Offset = RfcGetNameTabWrapper.BigEndianToShortOrInt((byte[])row["OFFSET"]);
            Length = RfcGetNameTabWrapper.BigEndianToShortOrInt((byte[])row["DBLENGTH"]);
            Decimals = RfcGetNameTabWrapper.BigEndianToShortOrInt((byte[])row["DECIMALS"]);
            var exid = (string)row["EXID"];
            // An empty EXID text becomes a blank character rather than failing on index 0.
            ExId = exid.Length > 0 ? exid[0] : ' ';
        }

        internal string TabName { get; }

        internal string FieldName { get; }

        internal int Position { get; }

        internal int Offset { get; }

        internal int Length { get; }

        internal int Decimals { get; }

        internal char ExId { get; }

        /// <summary>
        /// Offsets chain through the collection's Add. With Unicode and 4-byte numbers, TABNAME
        /// takes bytes 0–59 and FIELDNAME bytes 60–119. POSITION, OFFSET, DBLENGTH and DECIMALS
        /// follow at 120, 124, 128 and 132, and EXID sits at 136, giving a row length of 138.
        /// </summary>
        internal static RFCTableColumnCollection CreateStructure(bool isUnicode, bool isNewVersion)
        {
            int charSize = isUnicode ? 2 : 1;
            int numberSize = isNewVersion ? 4 : 2;
            return new RFCTableColumnCollection
            {
                { "TABNAME", 30 * charSize, RFCTYPE.CHAR },
                { "FIELDNAME", 30 * charSize, RFCTYPE.CHAR },
                { "POSITION", numberSize, RFCTYPE.BYTE },
                { "OFFSET", numberSize, RFCTYPE.BYTE },
                { "DBLENGTH", numberSize, RFCTYPE.BYTE },
                { "DECIMALS", numberSize, RFCTYPE.BYTE },
                { "EXID", charSize, RFCTYPE.CHAR },
            };
        }
    }
}
