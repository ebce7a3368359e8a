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
            Rows = new RFCStructureCollection(columns);
        }

        /// <summary>
        /// Sets the row length and structure name the columns belong to.
        /// </summary>
        public RFCTable(string name, RFCTableColumnCollection columns, int rowLength, string abapStructureName)
            : this(name, columns)
        {
            columns.RowLength = rowLength;
            columns.ABAPStructureName = abapStructureName;
        }

        public string Name { get; }

        public RFCTableColumnCollection Columns { get; }

        public RFCStructureCollection Rows { get; private set; }

        public int RowCount => Rows.Count;

        public RFCStructure this[int index] => Rows[index];

        /// <summary>
        /// Appends an empty row, filled with each column's default, and returns it.
        /// </summary>
        public RFCStructure AddRow() => Rows.Add();

        public void Clear() => Rows.Clear();

        /// <summary>
        /// Starts an empty row collection; the previous one stays intact for whoever holds it.
        /// </summary>
        public void NewRows() => Rows = new RFCStructureCollection(Columns);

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
