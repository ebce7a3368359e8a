/*
 * Builds ERPConnect parameters, column collections and columns from plain values. CreateParameter
 * chooses a constructor from the type and from whether columns are given. The seven-argument
 * overload first stamps row length and structure name onto the collection and then takes the same
 * path.
 */
using ERPConnect;
using System;
using System.Collections.Generic;

namespace Wellano.Extractors.Common.RfcWrappers;

public static class RfcFactory
{
    public static RFCParameter CreateParameter(string name, RFCTYPE type, int length, int decimals, RFCTableColumnCollection? columns = null)
    {
        // TABLE or STRUCTURE with null or empty columns throws InvalidOperationException before
        // anything is built.
        if ((type == RFCTYPE.TABLE || type == RFCTYPE.STRUCTURE) && (columns == null || columns.Count == 0))
        {
            throw new InvalidOperationException("Can't create a RFCParameter of type " + type + " without any columns.");
        }

        if (type == RFCTYPE.TABLE)
        {
            // Only TABLE gets a new RFCTable, named like the parameter, as its value.
            return new RFCParameter(name, type, length, decimals, new RFCTable(name, columns!));
        }

        // Reached by STRUCTURE and by any other type when columns are passed; type, length and
        // decimals are then not passed on.
        if (columns != null)
        {
            return new RFCParameter(name, columns);
        }

        return new RFCParameter(name, type, length, decimals);
    }

    public static RFCParameter CreateParameter(string name, RFCTYPE type, int length, int decimals, RFCTableColumnCollection columns, int rowLength, string abapStructureName)
    {
        // These are set on the caller's own collection, not on a copy.
        columns.RowLength = rowLength;
        columns.ABAPStructureName = abapStructureName;
        return CreateParameter(name, type, length, decimals, columns);
    }

    public static RFCTableColumnCollection CreateTableColumnCollection(params RFCTableColumn[] columns)
        => CreateTableColumnCollection(columns, 0, string.Empty);

    public static RFCTableColumnCollection CreateTableColumnCollection(IEnumerable<RFCTableColumn> columns, int rowLength, string abapStructureName)
    {
        RFCTableColumnCollection wrapped = new()
        {
            ABAPStructureName = abapStructureName
        };

        foreach (var column in columns)
        {
            wrapped.Add(column);
        }

        // RowLength is set after the loop, so the given value is the one left in place once the
        // columns are added.
        wrapped.RowLength = rowLength;

        return wrapped;
    }

    public static RFCTableColumn CreateTableColumn(string key, int length, RFCTYPE rfcType, int offset,
        bool isNonStructureLineType = false, int decimals = 0)
    {
        // Offset and IsNonStructureLineType are set after construction; decimals defaults to 0.
        return new RFCTableColumn(key, length, decimals, rfcType)
        {
            IsNonStructureLineType = isNonStructureLineType,
            Offset = offset
        };
    }
}
