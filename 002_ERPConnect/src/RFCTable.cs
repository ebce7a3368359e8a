using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// A named internal table: its columns and its rows.
    /// </summary>
    public class RFCTable : IEnumerable<RFCStructure>
    {
        public RFCTable(string name, RFCTableColumnCollection columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; }

        public RFCTableColumnCollection Columns { get; }

        public RFCStructureCollection Rows { get; } = new();

        public int RowCount => Rows.Count;

        public RFCStructure this[int index] => Rows[index];

        /// <summary>
        /// Appends an empty row, filled with each column's default, and returns it.
        /// </summary>
        public RFCStructure AddRow()
        {
            var row = new RFCStructure(Columns);
            Rows.Add(row);
            return row;
        }

        public void Clear() => Rows.Clear();

        public RFCTable Clone()
        {
            var copy = new RFCTable(Name, Columns);
            foreach (var row in Rows)
            {
                copy.Rows.Add(row.Clone());
            }

            return copy;
        }

        public IEnumerator<RFCStructure> GetEnumerator() => Rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
