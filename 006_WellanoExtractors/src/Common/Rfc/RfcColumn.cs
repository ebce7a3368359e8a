/*
 * Holds a column position in an ERPConnect column collection and reads or writes that column in a
 * row, cast to T.
 */
using ERPConnect;
using System;

namespace Wellano.Extractors.Common.Rfc;

public readonly struct RfcColumn<T>
{
    private readonly int index;

    public RfcColumn(in int index)
    {
        // Only this constructor checks the range.
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, "Must not be negative.");
        }

        this.index = index;
    }

    public RfcColumn(in RFCTableColumnCollection columns, in string columnName)
    {
        // The column is looked up by name and only its position is kept, so later reads use the
        // index, not the name.
        var column = columns[columnName];
        index = columns.IndexOf(column);
    }

    public RFCTableColumnCollection GetNestedColumns(in RFCTableColumnCollection columns)
    {
        return columns[index].NestedColumns;
    }

    public T GetValue(in RFCStructure row)
    {
        return (T)row[index];
    }

    public void SetValue(in RFCStructure row, in T value)
    {
        row[index] = value!;
    }
}
