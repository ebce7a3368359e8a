/*
 * Appends typed columns to an ERPConnect column collection and returns an RfcColumn holding each
 * new column's position. Lengths are in bytes: 1, 2, 4 and 8 for the integer and floating types,
 * two per character for CHAR and NUM, and a fixed 8 for STRING. Offset is the column's byte
 * position in the row, supplied by the caller. Table and structure columns take no offset and get
 * their layout from a nested collection instead.
 */
using ERPConnect;

namespace Wellano.Extractors.Common.Rfc;

public static class RfcTableColumnCollectionExtensions
{
    public static RfcColumn<byte> AddOneByteInteger(this RFCTableColumnCollection columns, in string name, in int offset)
    {
        // Count is read before Add so that it equals the new column's position; every method here
        // relies on Add appending at the end.
        var index = columns.Count;
        columns.Add(name, 1, 0, RFCTYPE.INT1, offset);
        return new(index);
    }

    public static RfcColumn<short> AddTwoByteInteger(this RFCTableColumnCollection columns, in string name, in int offset)
    {
        var index = columns.Count;
        columns.Add(name, 2, 0, RFCTYPE.INT2, offset);
        return new(index);
    }

    public static RfcColumn<int> AddFourByteInteger(this RFCTableColumnCollection columns, in string name, in int offset)
    {
        var index = columns.Count;
        columns.Add(name, 4, 0, RFCTYPE.INT, offset);
        return new(index);
    }

    public static RfcColumn<double> AddFloatingPoint(this RFCTableColumnCollection columns, in string name, in int offset)
    {
        var index = columns.Count;
        columns.Add(name, 8, 0, RFCTYPE.FLOAT, offset);
        return new(index);
    }

    public static RfcColumn<string> AddNumericCharacterString(this RFCTableColumnCollection columns, in string name, in int charsCount, in int offset)
    {
        var index = columns.Count;
        // NUM holds digits as characters, so like CHAR it takes two bytes per character, e.g. 8
        // digits give 16; checked throws on overflow.
        columns.Add(name, checked(charsCount * 2), 0, RFCTYPE.NUM, offset);
        return new(index);
    }

    public static RfcColumn<string> AddCharacterString(this RFCTableColumnCollection columns, in string name, in int charsCount, in int offset)
    {
        var index = columns.Count;
        columns.Add(name, checked(charsCount * 2), 0, RFCTYPE.CHAR, offset);
        return new(index);
    }

    public static RfcColumn<string> AddCharacterStringOfVariableLength(this RFCTableColumnCollection columns, in string name, in int offset)
    {
        var index = columns.Count;
        // The row reserves a fixed 8 bytes for the variable-length string, whatever its content.
        columns.Add(name, 8, 0, RFCTYPE.STRING, offset);
        return new(index);
    }

    public static RfcColumn<RFCTable> AddTable(this RFCTableColumnCollection columns, in string name, in RFCTableColumnCollection nestedColumns)
    {
        var index = columns.Count;
        columns.Add(name, 1, RFCTYPE.TABLE);
        // The nested layout is attached through the index captured above, since Add takes no
        // nested collection here.
        columns[index].NestedColumns = nestedColumns;
        return new(index);
    }

    public static RfcColumn<RFCStructure> AddStructure(this RFCTableColumnCollection columns, in string name, in RFCTableColumnCollection nestedColumns)
    {
        var index = columns.Count;
        columns.Add(name, 1, RFCTYPE.STRUCTURE);
        columns[index].NestedColumns = nestedColumns;
        return new(index);
    }

    /// <summary>
    /// Adds one-byte CHAR columns without offsets or handles, so their values are reached only by
    /// name; an empty call adds nothing.
    /// </summary>
    public static void AddForXmlParserOnly(this RFCTableColumnCollection columns, params string[] names)
    {
        foreach (string name in names)
        {
            columns.Add(name, 1, RFCTYPE.CHAR);
        }
    }
}
