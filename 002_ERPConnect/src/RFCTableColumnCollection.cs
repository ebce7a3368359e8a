/*
 * Holds a row's columns in order and keeps RowLength at the end of the furthest column, so a
 * layout can be written as a collection initializer without offsets. Name lookups are linear and
 * ignore case. IndexOf reports a miss as -1, while GetIndex, which the row indexers use, throws.
 * Clone copies each column, so changing a length or offset in the copy leaves the source
 * untouched.
 */
using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// The ordered fields of a row. A column added without an offset is placed at the current end
    /// of the row, and the row length grows to cover every column.
    /// </summary>
    public class RFCTableColumnCollection : IEnumerable<RFCTableColumn>
    {
        private readonly List<RFCTableColumn> columns = new();

        public string ABAPStructureName { get; set; } = string.Empty;

        public int RowLength { get; set; }

        public int Count => columns.Count;

        public RFCTableColumn this[int index] => columns[index];

        public RFCTableColumn this[string name] => columns[GetIndex(name)];

        public RFCTableColumn Add(RFCTableColumn column)
        {
            // Offset 0 is read as "no offset given", except for the first column, which starts at
            // 0. A later column given offset 0 on purpose is therefore also placed at the end of
            // the row.
            if (column.Offset == 0 && columns.Count > 0)
            {
                // This sets the offset on the passed column object itself. For example, TABNAME of
                // length 30 followed by FIELDNAME of length 30 gives FIELDNAME offset 30 and
                // RowLength 60.
                column.Offset = RowLength;
            }

            columns.Add(column);
            // Max is used rather than a sum, so explicit offsets that leave gaps or overlap still
            // give a length covering the last byte. For example, a column at offset 10 with length
            // 4 leaves a RowLength of 20 at 20.
            RowLength = System.Math.Max(RowLength, column.Offset + column.Length);
            return column;
        }

        public RFCTableColumn Add(string name, int length, RFCTYPE type) => Add(new RFCTableColumn(name, length, type));

        public RFCTableColumn Add(string name, int length, int decimals, RFCTYPE type) =>
            Add(new RFCTableColumn(name, length, decimals, type));

        /// <summary>
        /// The explicit offset is honoured unless it is 0 and columns already exist.
        /// </summary>
        public RFCTableColumn Add(string name, int length, int decimals, RFCTYPE type, int offset) =>
            Add(new RFCTableColumn(name, length, decimals, type) { Offset = offset });

        public int IndexOf(RFCTableColumn column) => columns.IndexOf(column);

        public bool Contains(string name) => IndexOf(name) >= 0;

        /// <summary>
        /// Names compare without regard to case; -1 when no column has the name.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                if (string.Equals(columns[i].Name, name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        internal int GetIndex(string name)
        {
            int index = IndexOf(name);
            // The missing name goes into the exception message.
            return index >= 0 ? index : throw new KeyNotFoundException(string.Format(Messages.CouldnotfindElement_0, name));
        }

        public RFCTableColumnCollection Clone()
        {
            var copy = new RFCTableColumnCollection { ABAPStructureName = ABAPStructureName };
            foreach (var column in columns)
            {
                copy.columns.Add(column.Clone());
            }

            // RowLength is copied explicitly because the columns were added without Add. This also
            // keeps a row length set from outside that exceeds the last column's end.
            copy.RowLength = RowLength;
            return copy;
        }

        public IEnumerator<RFCTableColumn> GetEnumerator() => columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
