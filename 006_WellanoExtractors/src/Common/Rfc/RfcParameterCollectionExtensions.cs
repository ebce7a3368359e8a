/*
 * Adds typed parameters to an ERPConnect parameter collection and returns a typed handle to each
 * new one. Character lengths are given in bytes at two per character.
 */
using ERPConnect;

namespace Wellano.Extractors.Common.Rfc;

public static class RfcParameterCollectionExtensions
{
    /// <returns>Created table parameter.</returns>
    public static RfcParameter<RFCTable> AddTable(this RFCParameterCollection parameters, in string name, in RFCTableColumnCollection columns)
    {
        // The table is built first, so the parameter takes its name and row length from it and
        // carries the table itself as its value.
        var dataObject = new RFCTable(name, columns);
        var objectParameter = parameters.Add(dataObject.Name, RFCTYPE.TABLE, dataObject.Columns.RowLength, 0, dataObject);
        return new(objectParameter);
    }

    public static RfcParameter<short> AddTwoByteInteger(this RFCParameterCollection parameters, in string name)
    {
        var objectParameter = parameters.Add(name, RFCTYPE.INT2);
        return new(objectParameter);
    }

    public static RfcParameter<int> AddFourByteInteger(this RFCParameterCollection parameters, in string name)
    {
        var objectParameter = parameters.Add(name, RFCTYPE.INT);
        return new(objectParameter);
    }

    public static RfcParameter<string> AddBoolean(this RFCParameterCollection parameters, in string name)
    {
        // Length 2 is one character at two bytes, and the value stays a string rather than a bool.
        var objectParameter = parameters.Add(name, RFCTYPE.CHAR, 2);
        return new(objectParameter);
    }

    public static RfcParameter<string> AddCharacterString(this RFCParameterCollection parameters, in string name, in int charsCount)
    {
        // E.g. 10 characters give a length of 20; checked makes a count above int.MaxValue / 2
        // throw OverflowException instead of wrapping to a negative length.
        var objectParameter = parameters.Add(name, RFCTYPE.CHAR, checked(charsCount * 2));
        return new(objectParameter);
    }

    public static RfcParameter<string> AddCharacterStringOfVariableLength(this RFCParameterCollection parameters, in string name)
    {
        var objectParameter = parameters.Add(name, RFCTYPE.STRING);
        return new(objectParameter);
    }
}
